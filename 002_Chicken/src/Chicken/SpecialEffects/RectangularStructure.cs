/*
 * Builds two black triangle strips that cover everything above and below a curved opening around
 * the test subject, and draws both with a shared alpha. LoadContent turns a 20-point profile into
 * a top strip and a vertically mirrored bottom strip. Each frame, Draw places both strips at the
 * subject's visual position.
 */
using Chicken.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.SpecialEffects
{
    class RectangularStructure
    {
        #region Fields

        BasicEffect _basicEffect;

        /// <summary>
        /// Left half of the opening's upper edge, listed left to right in an 850 by 268 space;
        /// LoadContent mirrors it to the right and downward.
        /// </summary>
        Vector2[] basePoints = new Vector2[]
        {
            new Vector2(122, 134),
            new Vector2(125, 112),
            new Vector2(130, 90),
            new Vector2(139, 66),
            new Vector2(143, 59),
            new Vector2(153, 45),
            new Vector2(173, 26),
            new Vector2(183, 21),
            new Vector2(198, 13),
            new Vector2(220, 8),
            new Vector2(235, 5),
            new Vector2(245, 3),
            new Vector2(255, 1),
            new Vector2(276, 3),
            new Vector2(285, 5),
            new Vector2(338, 16),
            new Vector2(360, 23),
            new Vector2(403, 37),
            new Vector2(408, 39),
            new Vector2(421, 41),
        };

        VertexPositionColor[] _strip1Points;
        VertexPositionColor[] _strip2Points;
        #endregion

        private VertexPositionColor MakeVertex(float x, float y)
        {
            return new VertexPositionColor(new Vector3(x, y, 0), Color.Black);
        }

        public void LoadContent()
        {
            _basicEffect = new BasicEffect(GameComponents.Instance.GraphicsDevice);
            // Vertex colors are ignored: the diffuse color makes every triangle black, and Alpha
            // alone sets the opacity.
            _basicEffect.VertexColorEnabled = false;
            _basicEffect.DiffuseColor = new Vector3(0, 0, 0);

            // Two vertices per profile point on each side plus two extension pairs, so 20 points
            // give 84 vertices, drawn as 82 triangles.
            _strip1Points = new VertexPositionColor[basePoints.Length * 4 + 4];
            _strip2Points = new VertexPositionColor[basePoints.Length * 4 + 4];
            Vector2 size = new Vector2(850, 268);
            Vector2 center = size / 2;
            int length = _strip1Points.Length;

            for (int i = 0; i < basePoints.Length; i++)
            {
                // Centering on (425, 134) puts the first point at (-303, 0) and the highest point
                // at (-170, -133).
                Vector2 newPoint = basePoints[i] - center;
                // The left half fills slots 2 to 41 in order. Each point is paired with a copy
                // 1000 units farther out, so every step adds a quad to the strip.
                _strip1Points[2 + i * 2] = MakeVertex(newPoint.X, newPoint.Y);
                _strip1Points[2 + i * 2 + 1] = MakeVertex(newPoint.X, newPoint.Y - 1000);

                // The right half is the x-mirror written from the end backwards, so slots 42 to 81
                // continue left to right with no jump in the strip.
                _strip1Points[length - 4 - i * 2] = MakeVertex(-newPoint.X, newPoint.Y);
                _strip1Points[length - 4 - i * 2 + 1] = MakeVertex(-newPoint.X, newPoint.Y - 1000);

                // The bottom strip uses the profile flipped in y and extends downward instead of
                // upward.
                Vector2 secondPoint = new Vector2(newPoint.X, -newPoint.Y);

                _strip2Points[2 + i * 2] = MakeVertex(secondPoint.X, secondPoint.Y);
                _strip2Points[2 + i * 2 + 1] = MakeVertex(secondPoint.X, secondPoint.Y + 1000);

                _strip2Points[length - 4 - i * 2] = MakeVertex(-secondPoint.X, secondPoint.Y);
                _strip2Points[length - 4 - i * 2 + 1] = MakeVertex(-secondPoint.X, secondPoint.Y + 1000);

                if (i == 0)
                {
                    // Extra pairs 1000 units beyond the outer points close the sides. Both strips
                    // then meet along y = 0 beyond x = ±303, so the opening is sealed on the left
                    // and right.
                    _strip1Points[0] = MakeVertex(newPoint.X - 1000, newPoint.Y);
                    _strip1Points[1] = MakeVertex(newPoint.X - 1000, newPoint.Y - 1000);

                    _strip1Points[length - 2] = MakeVertex(-newPoint.X + 1000, newPoint.Y);
                    _strip1Points[length - 1] = MakeVertex(-newPoint.X + 1000, newPoint.Y - 1000);

                    _strip2Points[0] = MakeVertex(secondPoint.X - 1000, secondPoint.Y);
                    _strip2Points[1] = MakeVertex(secondPoint.X - 1000, secondPoint.Y + 1000);

                    _strip2Points[length - 2] = MakeVertex(-secondPoint.X + 1000, secondPoint.Y);
                    _strip2Points[length - 1] = MakeVertex(-secondPoint.X + 1000, secondPoint.Y + 1000);


                }
            }



        }

        public void Draw(GameTime gameTime, float alpha)
        {
            GameComponents components = GameComponents.Instance;
            _basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, GameConstants.VIRTUAL_RESOLUTION_X, GameConstants.VIRTUAL_RESOLUTION_Y, 0, 0, 1);
            _basicEffect.View = components.Camera.ViewMatrix;
            _basicEffect.World = Matrix.CreateTranslation((components.GameplayScreen.TestSubject.Position.WorldToVisual()).ToVector3());
            _basicEffect.Alpha = alpha;

            RasterizerState rs = new RasterizerState();
            rs.CullMode = CullMode.None;
            components.GraphicsDevice.RasterizerState = rs;

            _basicEffect.CurrentTechnique.Passes[0].Apply();

            components.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, _strip1Points, 0, _strip1Points.Length - 2, VertexPositionColor.VertexDeclaration);
            components.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, _strip2Points, 0, _strip2Points.Length - 2, VertexPositionColor.VertexDeclaration);

        }
    }
}
