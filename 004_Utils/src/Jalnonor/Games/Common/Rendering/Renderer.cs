/*
 * Holds the static drawing state the game shares: one sprite batch, a primitive batch for debug
 * lines, a 1x1 white texture for debug dots, the current camera and a fixed set of off-screen
 * render targets. Setup has to run once with the graphics device before any other call.
 * BeginBatch, the DrawGraphics and DrawDebugDot overloads and EndBatch then form one sprite pass,
 * with the camera's view matrix applied when a camera is set. Off-screen drawing is bracketed by
 * StartOffScreenDraw and EndOffScreenDraw, which point the device at a buffer and then back at the
 * back buffer.
 */
using System.Diagnostics.Contracts;
using Jalnonor.Games.Motions.DataTypes;
using Jalnonor.Games.Motions.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalnonor.Games.Common.Rendering
{
    public class Renderer
    {
        private static GraphicsDevice graphicsDevice;
        private static PrimitiveBatch primitiveBatch;
        private static Texture2D debugDot;
        private static Camera camera;

        /// <summary>
        /// Sized from MaxOffScreenBuffers during Setup; currentActiveBuffer holds the index being
        /// drawn to, or -1 between off-screen passes.
        /// </summary>
        private static RenderTarget2D[] offScreenBuffers;
        private static int currentActiveBuffer = -1;


        public static GraphicsDevice Device
        {
            get;
            set;
        }

        public static Camera Camera
        {
            get { return camera; }
            set { camera = value; }
        }

        public static SpriteBatch DefaultSpriteBatch
        {
            get;
            set;
        }

        /// <summary>
        /// Read only inside Setup, so changing it after Setup does not change the number of
        /// buffers.
        /// </summary>
        public static int MaxOffScreenBuffers
        {
            get;
            set;
        }

        public static Postprocessor Postprocessing { get; set; }

        static Renderer()
        {
            MaxOffScreenBuffers = 1;
        }

        public static void Setup(GraphicsDevice graphicsDevice)
        {
            Contract.Requires(graphicsDevice != null);

            Renderer.camera = Camera.NoCamera;
            Renderer.graphicsDevice = graphicsDevice;
            Renderer.Device = graphicsDevice;
            Renderer.DefaultSpriteBatch = new SpriteBatch(graphicsDevice);
            Renderer.primitiveBatch = new PrimitiveBatch(graphicsDevice);

            // A single white pixel that DrawDebugDot tints and scales to any colour and size.
            Renderer.debugDot = new Texture2D(graphicsDevice, 1, 1);
            debugDot.SetData(new Color[] { Color.White });

            offScreenBuffers = new RenderTarget2D[MaxOffScreenBuffers];
            for (int i = 0; i < offScreenBuffers.Length; ++i)
            {
                // Every buffer is created 480 by 800, whatever the size of the device's back
                // buffer.
                offScreenBuffers[i] = new RenderTarget2D(graphicsDevice, 480, 800);
            }

            Renderer.Postprocessing = new Postprocessor(graphicsDevice);
        }

        public static void Clear(Color color)
        {
            graphicsDevice.Clear(color);
        }

        /// <summary>
        /// index must be below MaxOffScreenBuffers; the buffer is cleared on every start, so its
        /// earlier contents are lost.
        /// </summary>
        public static void StartOffScreenDraw(int index, Color clearColor)
        {
            currentActiveBuffer = index;
            graphicsDevice.SetRenderTarget(offScreenBuffers[index]);
            graphicsDevice.Clear(clearColor);
        }

        /// <summary>
        /// Must follow StartOffScreenDraw; the returned texture is the same render target that
        /// later passes will clear and redraw.
        /// </summary>
        public static Texture2D EndOffScreenDraw()
        {
            graphicsDevice.SetRenderTarget(null);
            var result = offScreenBuffers[currentActiveBuffer];
            currentActiveBuffer = -1;
            return result;
        }

        public static void SetRenderTarget(RenderTarget2D renderTarget)
        {
            graphicsDevice.SetRenderTarget(renderTarget);
        }

        public static void DrawDebugLine(Vector2 start, Vector2 end, Color color, Camera camera)
        {
            primitiveBatch.Begin(PrimitiveType.LineList, camera);
            primitiveBatch.AddVertex(start, color);
            primitiveBatch.AddVertex(end, color);
            primitiveBatch.End();
        }

        public static void DrawDebugDot(Vector2 position, Color color, float size)
        {
            DefaultSpriteBatch.Draw(debugDot, position, null, color, 0.0f, new Vector2(0.5f, 0.5f), size, SpriteEffects.None, 0.0f);
        }

        public static void DrawDebugDot(Vector2 position, Color color, float size, float layer)
        {
            DefaultSpriteBatch.Draw(debugDot, position, null, color, 0.0f, new Vector2(0.5f, 0.5f), size, SpriteEffects.None, layer);
        }

        public static void DrawDebugDot(Vector2 position, Color color)
        {
            DrawDebugDot(position, color, 1.0f);
        }

        public static float PositionToLayerDepth(Vector2 position)
        {
            var viewPort = graphicsDevice.Viewport;
            // A point lower on screen gets a smaller depth, and X acts as a tiny tiebreaker: on an
            // 800-high, 480-wide viewport, (240, 400) gives 1 - 0.5 - 0.000005 = 0.499995.
            float result = 1.0f - position.Y / viewPort.Height - 0.00001f * position.X / viewPort.Width;
            
            return result;
        }

        public static void BeginBatch()
        {
            // Uses deferred sorting and opaque blending, so this overload draws without alpha
            // blending.
            BeginBatch(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, null);
        }

        public static void BeginBatch(SpriteSortMode sortMode, BlendState blendState, SamplerState samplerState = null, DepthStencilState depthStencilState = null, RasterizerState rasterizerState = null, Effect effect = null)
        {
            if (samplerState == null)
            {
                samplerState = SamplerState.LinearClamp;
            }

            // Without a camera, the sampler, depth, rasterizer and effect arguments are not passed
            // to Begin.
            if (camera == null)
            {
                DefaultSpriteBatch.Begin(sortMode, blendState);
            }
            else
            {
                camera.UpdateMatrices();
                DefaultSpriteBatch.Begin(sortMode, blendState, samplerState, depthStencilState, rasterizerState, effect, camera.ViewMatrix);
            }
        }

        public static void BeginBatch(SpriteSortMode sortMode, BlendState blendState, Camera camera)
        {
            // Replaces the shared camera for every later BeginBatch, not only for this one.
            Camera = camera;
            BeginBatch(sortMode, blendState);
        }

        public static void EndBatch()
        {
            DefaultSpriteBatch.End();
        }

        public static void DrawGraphics(RenderElement2D renderElement)
        {
            DrawGraphics(renderElement, renderElement.Position, 0.0f, renderElement.Color);
        }

        public static void DrawGraphics(RenderElement2D renderElement, float layerDepth)
        {
            DrawGraphics(renderElement, renderElement.Position, layerDepth, renderElement.Color);
        }

        public static void DrawGraphics(RenderElement2D renderElement, Vector2 position)
        {
            DrawGraphics(renderElement, position, 0.0f, renderElement.Color);
        }

        public static void DrawGraphics(RenderElement2D renderElement, Vector2 position, Color color)
        {
            DrawGraphics(renderElement, position, 0.0f, color);
        }

        public static void DrawGraphics(RenderElement2D renderElement, Vector2 position, float layerDepth, Color color)
        {
            // A disposed texture is skipped without drawing anything rather than being handed to
            // the sprite batch.
            if (renderElement.CurrentTexture.IsDisposed)
            {
                return;
            }

            // Color is multiplied by the element's Alpha, which scales all four channels.
            DefaultSpriteBatch.Draw(renderElement.CurrentTexture, position, renderElement.SourceRect, color * renderElement.Alpha, renderElement.Rotation, renderElement.Origin, renderElement.Scale, renderElement.SpriteEffects, layerDepth);
        }

        public static void DrawGraphics(Texture2D texture, Rectangle? sourceRect, Transform2D transform, Color color, SpriteEffects spriteEffects, float layer = 0.0f)
        {
            Contract.Requires(texture != null);
            var originCopy = transform.Origin;
            // An origin inside (0, 1] on both axes is read as a fraction of the source rectangle,
            // or of the whole texture when there is no rectangle, so (0.5, 0.5) on a 64 by 32
            // texture becomes (32, 16). Pixel origins at or below 1 on both axes are therefore
            // also treated as fractions.
            if (originCopy.X > 0.0f && originCopy.X <= 1.0f && originCopy.Y > 0.0f && originCopy.Y <= 1.0f)
            {
                if (sourceRect != null)
                {
                    originCopy *= new Vector2(sourceRect.Value.Width, sourceRect.Value.Height);
                }
                else
                {
                    originCopy *= new Vector2(texture.Width, texture.Height);
                }
            }

            if (texture.IsDisposed)
            {
                return;
            }

            DefaultSpriteBatch.Draw(texture, transform.Position, sourceRect, color * transform.Opacity, transform.Rotation, originCopy, transform.Scale, spriteEffects, layer);
        }

        /// <summary>
        /// Full-control overload: only the texture and Alpha come from the element, and every other
        /// draw parameter comes from the caller.
        /// </summary>
        public static void DrawGraphics(RenderElement2D renderElement, Vector2 position, Rectangle? sourceRect, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects spriteEffects, float layerDepth)
        {
            if (renderElement.CurrentTexture.IsDisposed)
            {
                return;
            }

            DefaultSpriteBatch.Draw(renderElement.CurrentTexture, position, sourceRect, color * renderElement.Alpha, rotation, origin, scale, spriteEffects, layerDepth);
        }
    }
}
