/*
 * Pools and drives many sprite-sheet animation clips at once. Named clips are registered in
 * ClipsLibrary, AddActiveClip starts a ClipRenderer for one by reusing a pooled renderer or
 * allocating a new one, and Update advances every active clip. Removals are queued in toDelete and
 * carried out at the end of Update, so callers can ask to remove clips at any time without
 * changing ActiveAnimations while it is being iterated.
 */
using System.Collections.Generic;
using Chicken.Textures;
using Jalnonor.Games.Common.Utils;
using Jalnonor.Games.Motions.DataTypes;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Motions
{
	public class AnimationsRenderer
	{
		protected DynamicPool<ClipRenderer> clipRenderers;
		public Dictionary<string, AnimationClip> ClipsLibrary;
		protected List<ClipRenderer> ActiveAnimations;
		/// <summary>
		/// Pending removals, applied and emptied at the end of Update.
		/// </summary>
		protected List<ClipRenderer> toDelete = new List<ClipRenderer>();

		public AnimationsRenderer()
		{
			clipRenderers = new DynamicPool<ClipRenderer>(100);
			ClipsLibrary = new Dictionary<string, AnimationClip>();
			ActiveAnimations = new List<ClipRenderer>();
		}

		public void AddToClipLibrary(string name, AnimationClip clip)
		{
			// The first clip registered under a name wins; later ones with the same name are
			// ignored.
			if (!ClipsLibrary.ContainsKey(name))
				ClipsLibrary.Add(name, clip);
		}

		public void AddActiveClip(ClipRenderer clip)
		{
			ActiveAnimations.Add(clip);
		}
		public void AddActiveClip(ClipRenderer clip, Vector2 position)
		{
			clip.DrawPosition = position;
			ActiveAnimations.Add(clip);
		}

		/// <summary>
		/// Returns null when the name is not in ClipsLibrary. A pooled renderer is Reset with the
		/// library clip; a new one is added to the pool so it is reused once released.
		/// </summary>
		public ClipRenderer AddActiveClip(string name, Vector2 position, bool isLoopable, ISpriteSheet sheet, string texName, bool preserveAfterStop = false)
		{
			if (ClipsLibrary.ContainsKey(name))
			{
				ClipRenderer clipRenderer;
				if (clipRenderers.IsInstanceAvailable)
				{
					clipRenderer = clipRenderers.GetFreeInstance();
					clipRenderer.Reset(ClipsLibrary[name]);
				}
				else
				{
					clipRenderer = new ClipRenderer(ClipsLibrary[name]);
					clipRenderers.AddAllocatedInstance(clipRenderer);
				}
				clipRenderer.DrawPosition = position;
				clipRenderer.Loopable = isLoopable;
				ActiveAnimations.Add(clipRenderer);
				clipRenderer.LoadContent(sheet, texName);
				clipRenderer.PreserveAfterStopped = preserveAfterStop;
				return clipRenderer;
			}
			return null;
		}

		/// <summary>
		/// Only queues the non-looping clips; they leave ActiveAnimations on the next Update.
		/// </summary>
		public void ClearNonLoopingClips()
		{
			foreach (var item in ActiveAnimations)
			{
				if (!item.Loopable)
				{
					toDelete.Add(item);
				}
			}
		}

		public void RemoveClip(ClipRenderer clip)
		{
			toDelete.Add(clip);
		}

		public void Update(float elapsedSeconds, float? alpha = null)
		{
			foreach (var ar in ActiveAnimations)
			{
				ar.Update(elapsedSeconds, alpha);
				// A clip that has stopped is removed unless PreserveAfterStopped keeps it showing.
				if (ar.Stopped && !ar.PreserveAfterStopped)
				{
					toDelete.Add(ar);
				}
			}
			// Removal is done after the update loop because changing ActiveAnimations inside the
			// foreach above would throw.
			foreach (var ar in toDelete)
			{
				ar.Stopped = true;
				ActiveAnimations.Remove(ar);
				clipRenderers.ReleaseInstance(ar);
			}
			toDelete.Clear();
		}

		public void Draw()
		{
			foreach (var ar in ActiveAnimations)
			{
				ar.Draw();
			}
		}

		public void DrawBefore(string layerName)
		{
			foreach (var ar in ActiveAnimations)
			{
				ar.DrawBefore(layerName);
			}
		}

		public void DrawAfter(string layerName)
		{
			foreach (var ar in ActiveAnimations)
			{
				ar.DrawAfter(layerName);

			}
		}
	}
}
