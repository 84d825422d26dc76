/*
 * Builds a 2D view transform from position, Z rotation, scale and origin, and maps points between
 * world and screen with it; ComposedCamera merges several cameras' settings into its own.
 * UpdateMatrices must be called after any change, since ScreenToWorld and WorldToScreen read only
 * the stored matrices.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Jalnonor.Games.Common.Rendering
{
    public class Camera
    {
        public static Camera NoCamera { get; set; }

        static Camera()
        {
            Camera.NoCamera = new Camera();
            Camera.NoCamera.Position = Vector3.Zero;
            Camera.NoCamera.Scale = 1.0f;
        }

        public virtual Vector3 Position { get; set; }
        public float Rotation { get; set; }
        public float Scale { get; set; }
        public Vector2 Origin { get; set; }

        public Matrix ViewMatrix { get; set; }
        public Matrix InvertViewMatrix { get; set; }

        public Camera()
        {
            Scale = 1.0f;
            Rotation = 0.0f;
        }

        public void UpdateMatrices()
        {
            Vector3 o = new Vector3(Origin, 0);
            // XNA multiplies row vectors left to right, so rotation and scale pivot on world point
            // Position + Origin, which lands on screen at Origin. Example: Position (100, 0),
            // Origin (240, 400), Scale 2 maps world (340, 400) to (240, 400).
            ViewMatrix = Matrix.CreateTranslation(-Position - o) *
                Matrix.CreateRotationZ(Rotation) *
                Matrix.CreateScale(Scale) *
                Matrix.CreateTranslation(Position + o) *
                Matrix.CreateTranslation(-Position);
            InvertViewMatrix = Matrix.Invert(ViewMatrix);
        }

        public Vector2 ScreenToWorld(Vector2 screenPosition)
        {
            Vector3 v = new Vector3(screenPosition, 0);
            Vector3 p = Vector3.Transform(v, InvertViewMatrix);
            return new Vector2(p.X, p.Y);
        }

        public Vector2 WorldToScreen(Vector2 worldPosition)
        {
            Vector3 v = new Vector3(worldPosition, 0);
            Vector3 p = Vector3.Transform(v, ViewMatrix);
            return new Vector2(p.X, p.Y);
        }
    }

    public class ComposedCamera : Camera
    {
        private List<Camera> cameras;

        public ComposedCamera(params Camera[] cams)
        {
            this.cameras = cams.ToList();
        }

        public void AddCamera(Camera c)
        {
            this.cameras.Add(c);
        }

        public void RemoveCamera(Camera c)
        {
            this.cameras.Remove(c);
        }

        public void Update(GameTime time)
        {
            Vector2 origin = Vector2.Zero;
            Vector3 position = Vector3.Zero;
            float rotation = 0;
            float scale = 1;

            // Origins, positions and rotations add and scales multiply; with no cameras the result
            // is zero offsets and scale 1. The matrices are not rebuilt here.
            foreach (var c in cameras)
            {
                origin += c.Origin;
                position += c.Position;
                rotation += c.Rotation;
                scale *= c.Scale;
            }

            this.Origin = origin;
            this.Position = position;
            this.Rotation = rotation;
            this.Scale = scale;
        }
    }
}
