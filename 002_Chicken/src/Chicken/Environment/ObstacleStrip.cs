/*
 * Models one horizontal band of the obstacle grid between a left and a right wall block, tracking
 * three slots (left wall, middle, right wall) as free or occupied, and hands out LocationResult
 * objects that describe the segment where an obstacle can sit. The grid first calls Reposition,
 * which binds the walls and top Y and resets every slot to free. It then sets the public width and
 * wall start/end fields. Placement asks HasObstacleLocation, then GetLocation builds the segment,
 * and LocationResult.Occupy or Free writes the choice back into the strip's slot flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Obstacles.Data;
using Microsoft.Xna.Framework;

namespace Chicken.Environment
{
    public class ObstacleStrip
    {
        //indexul absolut pe verticala al strip-ului
        public int Index { get; protected set; }

        private Generator _gen;

        /// <summary>
        /// Filled by the grid as the wall-to-wall distance at the strip's top (Start) and bottom
        /// (End), divided by 130 and rounded: walls at X 100 and 500 give 400/130 ≈ 3.08, so 3.
        /// HasObstacleLocation rejects any strip where either value is under 3.
        /// </summary>
        public int DeltaGridXStart; // diferenta grid x dintre start right si start left
        public int DeltaGridXEnd; // diferenta grid x dintre end right si end left

        /// <summary>
        /// Set by the grid, which marks strips past the end of the wall lists as unused; nothing in
        /// this class reads it.
        /// </summary>
        public bool IsInUse; //ii in uz in prezent?

        private InLevelBlock _left;
        private InLevelBlock _right;

        /// <summary>
        /// The strip spans _startY to _startY + _height; every segment produced here is evaluated
        /// at exactly these two heights.
        /// </summary>
        private float _startY;
        private float _height;
        
        private bool _leftFree;
        private bool _midFree;
        private bool _rightFree;

        /// <summary>
        /// True when the strip's top (Start) or bottom (End) lines up, within the grid's tolerance,
        /// with the start or end of the wall block. Reset clears them, so they must be assigned
        /// after Reposition.
        /// </summary>
        public bool LeftIsStart;
        public bool LeftIsEnd;

        public bool RightIsStart;
        public bool RightIsEnd;

        private Random Random
        {
            get { return _gen.Random; }
        }

        public InLevelBlock Right
        {
            get { return _right; }
            set { _right = value; }
        }

        public InLevelBlock Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public float StartY
        {
            get { return _startY; }
            set { _startY = value; }
        }

        public float Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public float FreeFactor
        {
            get
            {
                // Fraction of free slots, one of 0, 1/3, 2/3 or 1; with two free slots the result
                // is 2/3 ≈ 0.667. The grid's shuffler uses it as the weight for each strip.
                bool[] freeSpaces = { _midFree, _leftFree, _rightFree };
                int lowestValue = 0;
                foreach (var free in freeSpaces)
                    lowestValue += free ? 1 : 0;
                return (float) lowestValue/freeSpaces.Length;
            }
        }

        #region Code
        /// <summary>
        /// Constructor standard
        /// </summary>
        public ObstacleStrip(Generator gen, int index, float height)
        {
            Index = index;
            _gen = gen;
            _height = height;
        }

        /// <summary>
        /// Metoda ce defineste strip-ul cu anumite elemente si va fi pus intr-o anumita pozitie
        /// </summary>
        public void Reposition(InLevelBlock left, InLevelBlock right, float y)
        {
            //resetare parametri interni
            Reset();
            // Reset runs first so a reused strip does not keep occupancy or start/end flags from
            // its previous position.
            _left = left;
            _right = right;
            _startY = y;
        }

        public bool RightFree { get { return _rightFree; } set { _rightFree = value; } }
        public bool MidFree { get { return _midFree; } set { _midFree = value; } }
        public bool LeftFree { get { return _leftFree; } set { _leftFree = value; } }
        public bool AllFree { get { return _leftFree && _rightFree && _midFree; } }
        
        private void Reset()
        {
            _leftFree = _midFree = _rightFree = true;
            LeftIsStart = LeftIsEnd = RightIsStart = RightIsEnd = false;
        }

        /// <summary>
        /// Yields lazily in the order left, right, middle. It skips the width and two-free-slot
        /// checks that HasObstacleLocation applies.
        /// </summary>
        public IEnumerable<LocationResult> GetFreeLocations()
        {
            if(_leftFree) yield return WallLocation(_left,ELocation.Left);
            if(_rightFree) yield return WallLocation(_right,ELocation.Right);
            if(_midFree) yield return MidLocation();
        }

        /// <summary>
        /// Metoda ce returneaza un array ce contine toate loc-urile strip-ului, independente de ocuparea sau nu
        /// </summary>
        public LocationResult[] GetAllLocations()
        {
            // The order here is left, middle, right, which differs from GetFreeLocations, so
            // index-based callers must not mix the two.
            return new[] { WallLocation(_left, ELocation.Left), MidLocation(), WallLocation(_right, ELocation.Right)};
        }

        /// <summary>
        /// Metoda ce indica daca in strip-ul in cauza se gaseste un obstacol liber al locatiei solicitate
        /// </summary>
        public bool HasObstacleLocation(SimpleObstacleLocation location, EInLevelBlockSide side)
        {
            //penalizam strip-urile prea inguste
            if (DeltaGridXStart < 3 || DeltaGridXEnd < 3)
                return false;
            // Counts free slots. A strip with fewer than two free slots is refused whatever is
            // asked: if only the middle is free, the count is 1, so even a Mid request returns
            // false.
            bool[] freeSpaces = { _leftFree,_rightFree, _midFree };
            int lowestValue = 0;
            foreach (bool free in freeSpaces)
                lowestValue += free ? 1 : 0;
            //ne asiguram ca exista cel putin 2 locuri libere
            if (lowestValue <= 1) return false;
            //verificam ocuparea cererii in functie de location
            switch (location)
            {
                case SimpleObstacleLocation.Mid:
                    return _midFree;
                // A whole-area request needs all three slots free, not just the two the count
                // above guarantees.
                case SimpleObstacleLocation.WholeArea:
                    return _leftFree && _midFree && _rightFree;
                // For wall requests, Left or Right checks that side only, and any other side value
                // accepts either wall.
                case SimpleObstacleLocation.WallAnywhere:
                    switch (side)
                    {
                        case EInLevelBlockSide.Left: return _leftFree;
                        case EInLevelBlockSide.Right: return _rightFree;
                        default:
                            return _leftFree || _rightFree;
                    }
                // WallStart and WallEnd also need the chosen wall to begin or end at this strip's
                // top or bottom, as recorded in the start/end flags.
                case SimpleObstacleLocation.WallStart:
                    switch (side)
                    {
                        case EInLevelBlockSide.Left: return _leftFree && LeftIsStart;
                        case EInLevelBlockSide.Right: return _rightFree && RightIsStart;
                        default:
                            return (_leftFree && LeftIsStart) || (_rightFree && RightIsStart);
                    }
                case SimpleObstacleLocation.WallEnd:
                    switch (side)
                    {
                        case EInLevelBlockSide.Left: return _leftFree && LeftIsEnd;
                        case EInLevelBlockSide.Right: return _rightFree && RightIsEnd;
                        default:
                            return (_leftFree && LeftIsEnd) || (_rightFree && RightIsEnd);
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Plain occupancy check by slot. Unlike HasObstacleLocation, it skips the width limit and
        /// the two-free-slot rule.
        /// </summary>
        public bool HasLocation(ELocation location)
        {
            switch (location)
            {
                case ELocation.Mid:
                    return _midFree;
                case ELocation.All:
                    return _leftFree && _midFree && _rightFree;
                case ELocation.Left:
                    return _leftFree;
                case ELocation.Right:
                    return _rightFree;
                default:
                    return false;
            }
        }

        /// <summary>
        /// ELocation.All yields a segment along the left wall tagged All, so occupying it takes all
        /// three slots; unknown values return null.
        /// </summary>
        public LocationResult GetLocation(ELocation location)
        {
            switch (location)
            {
                case ELocation.Mid:
                    return MidLocation();
                case ELocation.All:
                    return WholeAreaLocation();
                case ELocation.Left:
                    return WallLocation(_left, location);
                case ELocation.Right:
                    return WallLocation(_right, location);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returneaza un obstacol in stripul acesta, care respecta cerintele furnizate
        /// </summary>
        public LocationResult GetLocation(SimpleObstacleLocation location, EInLevelBlockSide side)
        {
            // Occupancy is not checked here, and with an explicit side the start/end flags are
            // ignored; the grid only calls this after HasObstacleLocation has accepted the same
            // location and side.
            switch (location)
            {
                case SimpleObstacleLocation.Mid:
                    return MidLocation();
                case SimpleObstacleLocation.WholeArea:
                    return WholeAreaLocation();
                default:
                    switch (side)
                    {
                        case EInLevelBlockSide.Left:
                            return WallLocation(_left,ELocation.Left);
                        case EInLevelBlockSide.Right:
                            return WallLocation(_right,ELocation.Right);
                        default:
                            return GetAnyWallLocation(location);
                    }
            }
        }

        /// <summary>
        /// A coin flip picks which wall to try first. If that wall is free and fits the request it
        /// is returned; otherwise the other wall is returned unchecked. After HasObstacleLocation
        /// passed with no specific side, at least one wall qualifies, so the fallback is the one
        /// that does.
        /// </summary>
        private LocationResult GetAnyWallLocation(SimpleObstacleLocation location)
        {
            if (Random.NextDouble() < 0.5)
            {
                if (_leftFree)
                {
                    if (location == SimpleObstacleLocation.WallStart && LeftIsStart ||
                        location == SimpleObstacleLocation.WallEnd && LeftIsEnd ||
                        location == SimpleObstacleLocation.WallAnywhere)
                    {
                        return WallLocation(_left, ELocation.Left);
                    }
                }
                return WallLocation(_right,ELocation.Right);
            }

            if (_rightFree)
            {
                if (location == SimpleObstacleLocation.WallStart && RightIsStart ||
                    location == SimpleObstacleLocation.WallEnd && RightIsEnd ||
                    location == SimpleObstacleLocation.WallAnywhere)
                {
                    return WallLocation(_right,ELocation.Right);
                }
            }
            return WallLocation(_left,ELocation.Left);
        }

        //returneaza locatia de plasare a obstacolului langa zidul dat
        private LocationResult WallLocation(InLevelBlock block, ELocation loc)
        {
            Vector2 start, end;
            // The segment runs from the wall's point at the strip top to its point at the strip
            // bottom, and the wall's inversion flag is carried along.
            BlockStripSegment(block, out start, out end);
            return new LocationResult(this, loc) { VisualPosition = start,DirectionAndLength = end - start, IsInverse = block.IsInverted, Left = _left, Right = _right};
        }

        //in cazul in care strip-ul nu este o dreapta, returneaza coordonatele reale pentru plasare
        private void BlockStripSegment(InLevelBlock block, out Vector2 start, out Vector2 end)
        {
            // Walls can be slanted, so X is taken on the wall line at both heights; a wall from
            // (100,0) to (200,100) with a strip from Y 0 to 50 gives the segment (100,0) to
            // (150,50).
            float startX = EnvironmentLevel.LineXAtHeight(block.UniLine, _startY);
            float endX = EnvironmentLevel.LineXAtHeight(block.UniLine, _startY + _height);
            start = new Vector2(startX, _startY);
            end = new Vector2(endX, _startY + _height);
        }

        private LocationResult WholeAreaLocation()
        {
            // Uses the left wall's geometry but the All slot, so Occupy on this result marks left,
            // middle and right together.
            return WallLocation(_left, ELocation.All);
        }

        private LocationResult MidLocation()
        {
            Vector2 leftStart, leftEnd, rightStart, rightEnd;
            BlockStripSegment(_left, out leftStart, out leftEnd);
            BlockStripSegment(_right, out rightStart, out rightEnd);

            // The middle segment joins the midpoints of the two walls at top and bottom: walls at
            // X 100 and 500 at the top give a start of X 300.
            Vector2 loc1 = (leftStart + rightStart) / 2f;
            Vector2 loc2 = (leftEnd + rightEnd) / 2f;
            return new LocationResult(this, ELocation.Mid) { Left = _left, Right = _right, IsInverse = false, VisualPosition = loc1, DirectionAndLength = loc2 - loc1 };
        }

        //marcheaza locatia data ca ocupata pentru urmatorul obstacol
        internal void Occupy(ELocation loc)
        {
            // Only the slot flags change; geometry and start/end flags stay until the next
            // Reposition.
            SetLocationToValue(loc, false);
        }

        //seteaza valoarea locatii date in functie de valoare
        private void SetLocationToValue(ELocation loc, bool value)
        {
            // All writes every slot; any other unlisted value changes nothing.
            switch (loc)
            {
                case ELocation.Left:
                    _leftFree = value;
                    break;
                case ELocation.Mid:
                    _midFree = value;
                    break;
                case ELocation.Right:
                    _rightFree = value;
                    break;
                case ELocation.All:
                    _leftFree = _rightFree = _midFree = value;
                    break;
            }
        }

        //elibereaza locatia data
        internal void Free(ELocation loc)
        {
            // Frees the slot for later requests on this strip, as long as the strip is not
            // repositioned first.
            SetLocationToValue(loc, true);
        }
        #endregion
    }

    /// <summary>
    /// Result of a placement query: the segment an obstacle should follow, the walls it belongs to,
    /// and a handle back to the strip slot so the caller can claim or release it.
    /// </summary>
    public class LocationResult
    {
        private ObstacleStrip _strip;

        private ELocation _loc;

        /// <summary>
        /// Records only whether this result claimed its slot; it does not stop another result for
        /// the same slot from claiming or freeing it.
        /// </summary>
        private bool _occupied;

        public Vector2 VisualPosition; //unde este plasat obstacolul
        public Vector2 DirectionAndLength; //cat de lung este obstacolul
        public bool IsInverse; // este inverted?
        public InLevelBlock Left, Right; //de care widuri este legat

        public ObstacleStrip Strip
        {
            get { return _strip; }
            set { _strip = value; }
        }

        public bool Occupied
        {
            get { return _occupied; }
        }

        public ELocation Location
        {
            get { return _loc; }
            set { _loc = value; }
        }

        public LocationResult(ObstacleStrip strip, ELocation loc)
        {
            _strip = strip;
            _loc = loc;
        }

        /// <summary>
        /// Writes the occupation into the strip. Nothing is placed yet; the caller decides to claim
        /// after choosing among the results returned.
        /// </summary>
        public void Occupy()
        {
            _strip.Occupy(_loc);
            _occupied = true;
        }

        internal void Free()
        {
            _strip.Free(_loc);
            _occupied = false;
        }

    }
}
