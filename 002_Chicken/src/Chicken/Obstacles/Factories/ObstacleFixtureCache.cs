/*
 * Turns an obstacle's polygon and circle data into Box2D fixture definitions in world units,
 * measured from the obstacle's wall anchor and mirrored horizontally when isInverse is set.
 * Results are kept in a static dictionary keyed by obstacle name plus the mirror flag, so all
 * instances share one cache. Repeated requests get back the same list object, and Clear empties
 * the cache for every instance.
 */
using System.Collections.Generic;
using System.Linq;
using Chicken.Extensions;
using Chicken.Materials;
using Chicken.Obstacles.Allocators;
using Chicken.Obstacles.Data;
using Box2D.XNA;
using Microsoft.Xna.Framework;
using Chicken.Obstacles.Common;

namespace Chicken.Obstacles.Factories
{
	public class ObstacleFixtureCache
	{
		protected static Dictionary<string, List<TaggedFixtureDef>> _fixturesCollection = new Dictionary<string, List<TaggedFixtureDef>>();

		public List<TaggedFixtureDef> GetFixtureDefs(AllocatorResult res)
		{
			return GetFixtureDefs(res.ObstacleData, res.IsInverse);
		}

		public List<TaggedFixtureDef> GetFixtureDefs(ObstacleData obst, bool isInverse = false)
		{
			// The key is the name followed by "True" or "False" in invariant culture; for example,
			// "Crate" and true gives "CrateTrue". Callers share the returned list, so changes to
			// it show up in later lookups.
			if (_fixturesCollection.ContainsKey(obst.Name + isInverse.ToString(System.Globalization.CultureInfo.InvariantCulture)))
            {
                return _fixturesCollection[obst.Name + isInverse.ToString(System.Globalization.CultureInfo.InvariantCulture)];
            }

			List<TaggedFixtureDef> fixtures = new List<TaggedFixtureDef>();

			AddPolyFixtures(obst.Polygons, obst.WallAnchor, isInverse, fixtures);
			AddCircleFixtures(obst.Circles, obst.WallAnchor, isInverse, fixtures);

			_fixturesCollection.Add(obst.Name + isInverse.ToString(System.Globalization.CultureInfo.InvariantCulture), fixtures);
			return fixtures;
		}



		public static void AddCircleFixtures(Circle[] circles, Vector2 origin, bool isInverse, List<TaggedFixtureDef> fixtures)
		{
			foreach (Circle circle in circles)
			{
				// Each fixture starts from the block material's fixture def, and only its shape is
				// set here.
				FixtureDef fix = Material.Block.GetFixture();
				CircleShape shape = new CircleShape();
				shape._p = (circle.Center - origin).VisualToWorld();
				shape._radius = circle.Radius.ToWorld();

				if (isInverse)
				{
					// Mirrors the center about the anchor's vertical line; the radius is
					// unchanged.
					shape._p.X = shape._p.X * -1;
				}

				fix.shape = shape;
				fixtures.Add(new TaggedFixtureDef { FixtureDef = fix, Tag = circle.Type });
			}
		}

		public static void AddPolyFixtures(ObstaclePolygon[] polygons, Vector2 visualOrigin, bool isInverse, List<TaggedFixtureDef> fixtures)
		{
			foreach (ObstaclePolygon poly in polygons)
			{
				FixtureDef fix = Material.Block.GetFixture();
				List<Vector2> worldPoints = new List<Vector2>();
				PolygonShape shape = new PolygonShape();

				var visualPoints = poly.Points.ToList();
				var localOrigin = visualOrigin;

				if (isInverse)
				{
					// Negating X reverses a polygon's winding, so reversing the point order first
					// keeps the winding the same as the unmirrored shape.
					visualPoints.Reverse();
				}

				foreach (var visualPoint in visualPoints)
				{
					// For example, point (120, 80) with anchor (100, 50) gives (20, 30), which
					// becomes (-20, 30) when mirrored, before the conversion to world units.
					Vector2 localVisualPoint = visualPoint - localOrigin;

					if (isInverse)
					{
						localVisualPoint.X = localVisualPoint.X * -1;
					}

					worldPoints.Add(localVisualPoint.VisualToWorld());
				}

				shape.Set(worldPoints.ToArray(), worldPoints.Count);
				fix.shape = shape;
				fixtures.Add(new TaggedFixtureDef { FixtureDef = fix, Tag = poly.Type });
			}
		}



		public void Clear()
		{
			_fixturesCollection.Clear();
		}
	}
}
