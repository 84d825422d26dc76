/*
 * Fills the space beyond the level's left and right wall lines with a tiled texture, rebuilding
 * the shape from the level's blocks as the camera scrolls. Update collects the wall points that
 * overlap the screen vertically and passes them to SetVertices. AddVertices then turns each side
 * into a triangle fan in shared vertex and index buffers, and Draw renders those buffers. Once the
 * last module's end comes near the bottom of the screen, Update appends a fixed closing shape to
 * each side and stops rebuilding. OnDeactivated saves the vertex and index counts, and LoadContent
 * reads them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Chicken.Obstacles.Data;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;

namespace Chicken.Textures
{
	public class ForegroundTriangulator
	{
		
		#region Constants and global variable declaration

	
		/// <summary>
		/// Caps the wall points per side; the vertex and index buffers in InitData are sized from
		/// it.
		/// </summary>
		public const int MaxVerticesPerSide = 15;
		#endregion
		
		#region Properties
	
		public Texture2D Texture;
		/// <summary>
		/// Texture width, used as the distance over which texture coordinates advance by one, so
		/// the texture repeats every TextureSize world units.
		/// </summary>
		public float TextureSize;
		
		private GraphicsDevice _graphicsDevice;
		private BasicEffect _basicEffect;
		private VertexPositionTexture[] _vertices;
		private short[] _indices;
		
		private int _vertCount;
		private int _indexCount;
		
		private GameComponents _components;
		private Camera _camera;
		private SamplerState _ss;
		
		/// <summary>
		/// While true, Update changes nothing; only InitData or the ReachedEnd setter clears it.
		/// </summary>
		private bool _reachedEnd;
		public bool ReachedEnd 
		{
			get 
			{ 
				return _reachedEnd; 
			}
			set 
			{ 
				_reachedEnd = value; 
			}
		}
		
		/// <summary>
		/// Kept between frames because the end-of-level branch edits the points collected on the
		/// previous frame rather than collecting them again.
		/// </summary>
		private List<Vector2> _leftSide = new List<Vector2>();
		private List<Vector2> _rightSide = new List<Vector2>();
		private List<InLevelBlock> _left = new List<InLevelBlock>();
		private List<InLevelBlock> _right = new List<InLevelBlock>();
		#endregion
		
		#region Constructor / Initialization

	
		public ForegroundTriangulator ()
		{
			_components = GameComponents.Instance;
			
			_graphicsDevice = _components.GraphicsDevice;
			_basicEffect = new BasicEffect(_graphicsDevice);
			_camera = _components.Camera;
			
			InitData();
		}
		
		public void InitData()
		{
			// Each side needs its points plus three extra vertices (fake, first, last): 2 * (15 +
			// 3) = 36.
			_vertices = new VertexPositionTexture[2 * (MaxVerticesPerSide + 3)];
			// A side with n points makes n + 1 fan triangles: 2 sides * (15 + 1) * 3 = 96 indices.
			_indices = new short[(MaxVerticesPerSide + 1) * 3 * 2];
			_reachedEnd = false;
		}
		
		#endregion
		
		#region Loading
		public void LoadContent()
		{
			InitData();
			
			Texture = (_components.GameplayScreen.GameplaySpriteSheet.GetSprite("SideForeground") as RenderElement2D).CurrentTexture;
			TextureSize = (float)Texture.Width;
			
			//	Construct a new sampler with the Wrap addressing mode
            _ss = new SamplerState();
            _ss.AddressU = TextureAddressMode.Wrap;
            _ss.AddressV = TextureAddressMode.Wrap;
            _ss.Filter = TextureFilter.Linear;
			
			// Restores the counts that OnDeactivated saved under the same keys.
			if(this.HasTombstonedData("VertCount"))
			{
				_vertCount = this.GetTombstoned<int>("VertCount", true);
				_indexCount = this.GetTombstoned<int>("IndexCount", true);
			}
		}
		
		#endregion
		
		#region Vertices
		
		public void SetVertices(List<Vector2> leftSide, List<Vector2> rightSide)
		{
			// A side with too many points would overflow the buffers, so the call is dropped and
			// the previous geometry keeps being drawn.
			if(leftSide.Count > MaxVerticesPerSide || rightSide.Count > MaxVerticesPerSide)
			{
				return;
			}
		
			// Both sides are rebuilt from zero: left vertices fill the start of the buffers and
			// right vertices follow them.
			_vertCount = 0;
			_indexCount = 0;
			
			AddVertices(leftSide, -1f);
			AddVertices(rightSide, 1f);
		}
		
		protected void AddVertices(List<Vector2> verts, float side)
		{
			// Texture size in world units.
			float oneOverTextSize = 1.0f / TextureSize;
			
			if(verts.Count > 0)
			{
				// Pushes the end points outward by two screen widths. Left side (side = -1) with W
				// as the screen width: first (100, 0) and last (120, 800) become (100 - 2W, 0) and
				// (120 - 2W, 800), and fake becomes (110 - 4W, 400).
				Vector2 first = verts[0] + side * Vector2.UnitX * GameComponents.SCREEN_WIDTH * 2;
				Vector2 last = verts[verts.Count - 1] + side * Vector2.UnitX * GameComponents.SCREEN_WIDTH * 2;
			
				// Artifical point completing a
				// triangle with end of segment.
				Vector2 fake = (first + last) * 0.5f + side * Vector2.UnitX * GameComponents.SCREEN_WIDTH * 2;
				
				// Vertex index of first point of ShadedSegment.
				short vIndex = (short) _vertCount;
				
				// Artificial vertex should be at the outside, so
				// the triangle forms.
				_vertices[_vertCount    ] = new VertexPositionTexture(new Vector3(fake, 0),
                                        new Vector2(fake.X, fake.Y)
                                       * oneOverTextSize);
				
				// First point of segment forms the top corner.
				_vertices[_vertCount + 1] = new VertexPositionTexture(new Vector3(first, 0),
				                        new Vector2(first.X, first.Y)
				                       * oneOverTextSize);
				
				_vertCount += 2;
				
				// Add the segment vertices in direct order.
				foreach(Vector2 v in verts)
				{
					_vertices[_vertCount] = new VertexPositionTexture(new Vector3(v, 0),
						new Vector2(v.X, v.Y)
					   * oneOverTextSize);
					_vertCount += 1;
				}
				
				// Last point forms one corner of
				// foreground triangle.
				_vertices[_vertCount] = new VertexPositionTexture(new Vector3(last, 0),
				                        new Vector2(last.X, last.Y)
				                       * oneOverTextSize);
				_vertCount += 1;
				
				// For each point, add two indices so each
				// triangle forms.
				
				for(int i = (int) vIndex + 1; i < _vertCount - 1; ++i)
				{
					_indices[_indexCount] = vIndex;
					
					// The right side mirrors the left, so its index order is swapped to keep both
					// fans wound the same way.
					if(side < 0)
					{
						_indices[_indexCount + 1] = (short) i;
						_indices[_indexCount + 2] = (short) (i + 1);
					}
					else
					{
						_indices[_indexCount + 1] = (short) (i + 1);
						_indices[_indexCount + 2] = (short) i;
					}
					
					_indexCount += 3;
				}
			}
		}
		
		#endregion
		
		#region Updating
		
		public void Update ()
		{
			GameplayScreen gameplayScreen = _components.GameplayScreen;
			EnvironmentLevel Environment = gameplayScreen.EnvironmentLevel;
			
			if(Environment.LevelChunks == null)
			{
				return;
			}
			if(Environment.LevelChunks.Count == 0)
			{
				return;
			}
			LevelChunk chunk = Environment.LevelChunks[Environment.LevelChunks.Count - 1];
			
			if(chunk == null)
			{
				return;
			}
			if(chunk.Modules.Count == 0)
			{
				return;
			}
		
			BlockModule module = chunk.Modules[chunk.Modules.Count - 1];
			
			// Fires once, when the last module's end minus 100 is above the bottom edge of the
			// camera view (camera Y + SCREEN_HEIGHT).
			if(module.ModuleEnd - 100 < _camera.Position.Y + GameComponents.SCREEN_HEIGHT && !_reachedEnd)
			{
                _reachedEnd = true;
				// We only want to remove and re-add vertices at the bottom.
				
                Vector2 left = module.LeftBlocks[module.LeftBlocks.Count - 1].UniLine.EndingPoint;
                Vector2 right = module.RightBlocks[module.RightBlocks.Count - 1].UniLine.EndingPoint;
                _leftSide.Remove(_leftSide.Last());
				_rightSide.Remove(_rightSide.Last());
				
				_leftSide.Add(left);
				// Closing shape below the last wall point: straight down 240, then inward by 15
				// and 200 as it drops to 800 below. The right side mirrors the left.
				_leftSide.Add(left + new Vector2(0, 240));
				_leftSide.Add(left + new Vector2(15, 300));
				_leftSide.Add(left + new Vector2(200, 400));
				_leftSide.Add(left + new Vector2(200, 800));
				
				_rightSide.Add(right);
				_rightSide.Add(right + new Vector2(0, 240));
				_rightSide.Add(right + new Vector2(-15, 300));
				_rightSide.Add(right + new Vector2(-200, 400));
				_rightSide.Add(right + new Vector2(-200, 800));
				
				// Each list grows by four points here. If either one now holds more than
				// MaxVerticesPerSide, SetVertices keeps the old geometry.
				SetVertices(_leftSide, _rightSide);
				
				return;
			}
			
			// Before the end is reached, both sides are collected again on every frame from all
			// blocks of all chunks.
			if(!_reachedEnd)
			{
                _left.Clear();
                _leftSide.Clear();
				_right.Clear();
				_rightSide.Clear();
				
				foreach(LevelChunk c in Environment.LevelChunks)
				{
					foreach(BlockModule mod in c.Modules)
					{
						foreach(InLevelBlock b in mod.LeftBlocks)
						{
							_left.Add(b);
						}
						foreach(InLevelBlock b in mod.RightBlocks)
						{
							_right.Add(b);
						}
					}
				}
				
				GetLines(_left, _leftSide);
				GetLines(_right, _rightSide);
				
				SetVertices(_leftSide, _rightSide);
			}
		}
		
		private void GetLines(List<InLevelBlock> blocks, List<Vector2> side)
		{
			foreach(InLevelBlock block in blocks)
			{
				if(ScreenContainsLine(block.UniLine))
				{
					// Neighbouring blocks share an end point, so the start point is added only if
					// it is not already present. Vector2 equality is exact, so points must match
					// exactly.
					if(!side.Contains(block.UniLine.StartingPoint))
					{
						side.Add(block.UniLine.StartingPoint);
					}
					side.Add(block.UniLine.EndingPoint);
				}
			}
		}
		
		private bool ScreenContainsLine(Line line)
		{
			float startY = _camera.Position.Y;
			float endY = _camera.Position.Y + GameComponents.SCREEN_HEIGHT;
			
			// Only Y is checked. The line is treated as running from StartingPoint.Y down to
			// EndingPoint.Y. With camera Y 1000 and height 800, the window is 1000..1800, so a
			// line from 900 to 1100 counts as visible.
			if(line.EndingPoint.Y < startY ||
			   line.StartingPoint.Y > endY)
			{
				return false;
			}
			
			return true;
		}
		
		#endregion
		
		#region Drawing
		
		public void Draw (Color color)
		{
			_basicEffect.Texture = Texture;
			_basicEffect.TextureEnabled = true;
			_basicEffect.DiffuseColor = color.ToVector3();

			// The top is 0 and the bottom is SCREEN_HEIGHT, so y grows downward like the world
			// points. The camera's view matrix handles scrolling.
			_basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, GameComponents.SCREEN_WIDTH,
               GameComponents.SCREEN_HEIGHT, 0, 0, 100);
			_basicEffect.View =_camera.ViewMatrix;
			_basicEffect.World = Matrix.Identity;
			
			// set the sampler state (we need this because of the wrap address mode)
            _graphicsDevice.SamplerStates[0] = _ss;
			
			//Make DepthStencilState the default so the 3D models don't mess up 2D graphics.
            _graphicsDevice.DepthStencilState = DepthStencilState.Default;
            _graphicsDevice.BlendState = BlendState.Opaque;
			
			// Draw triangles.
            _basicEffect.CurrentTechnique.Passes[0].Apply();
            // Triangle lists use three indices per primitive.
            _graphicsDevice.DrawUserIndexedPrimitives<VertexPositionTexture>(PrimitiveType.TriangleList,
                _vertices, 0, _vertCount,
                _indices, 0, _indexCount / 3);
			
			//Make DepthStencilState the default so the 3D models don't mess up 2D graphics.
            _graphicsDevice.DepthStencilState = DepthStencilState.Default;
		}

		internal void UnloadContent ()
		{
		}
		
		internal void OnDeactivated ()
		{
			// Stored under the keys that LoadContent reads back.
			this.StoreGameplayData("VertCount", _vertCount);
			this.StoreGameplayData("IndexCount", _indexCount);
		}
		
		#endregion
	}
}
