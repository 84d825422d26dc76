using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Obstacles.Data;
using Chicken.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.Environment
{
    /// <summary>
    /// Grid de strip-uri pentru plasarea obstacolelor intre ziduri
    /// </summary>
    public class ObstacleGrid
    {
        private int _stripCount; //numarul de strip-uri

        private float _stripHeight; //inaltimea unui strip

        private List<InLevelBlock> _leftWalls, _rightWalls; //listele ce contin wallefurile din stanga si dreapta jocului. Acestea contin 
                                                            //mai putin decat numarul de pixeli, pentru ca au dimensiuni niste mai mari

        private List<ObstacleStrip> _strips; //strip-urile in sine

        private List<ObstacleStrip> _shuffledStrips;

        private WeightedShuffler<ObstacleStrip> _shuffler;


        private Vector2 _pos; //pozitia in joc a strip-urilor

        private Generator _gen;


        //numarul de strip-uri ale gridului
        public int StripCount
        {
            get { return _stripCount; }
        }


        //numarul de strip-uri ocupate simultan (NU OCUPATE OBSTACOLE)
        public int StripsInUseCount { get; protected set; }

        //inaltimea unui strip
        public float StripHeight
        {
            get { return _stripHeight; }
        }

        private const float Epsilon = 0.5f;

        #region Code
        private Random Random
        {
            get { return _gen.Random; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stripCount">Numarul de strip-uri de definit</param>
        /// <param name="stripHeight">Inaltimea unui obstacol</param>
        /// <param name="gen">Generatorul apelant</param>
        public ObstacleGrid(int stripCount, int stripHeight, Generator gen)
        {
            _stripCount = stripCount;
            _stripHeight = stripHeight;
            _strips = new List<ObstacleStrip>(_stripCount);
            _shuffledStrips = new List<ObstacleStrip>(_stripCount);
            _shuffler = new WeightedShuffler<ObstacleStrip>(_stripCount, strip => strip.FreeFactor);
            _gen = gen;
            //crearea strip-urilor
            for (int i = 0; i < _stripCount; i++)
                _strips.Add(new ObstacleStrip(_gen, i, _stripHeight));
        }

        /// <summary>
        /// Defineste strip-urile de obstacol (pentru ca acestea ocupa doar cat are nevoie si obstacolul si nu un strip intreg)
        /// </summary>
        /// <param name="left">Lista de pereti in stanga</param>
        /// <param name="right">Lista de pereti in dreapta</param>
        /// <param name="topLeftVisualPos">Pozitia la care se va desfasura acesta. Finalul acestei poxitii + count*height reprezinta
        /// ultimul Y ocupat de grid pe ecran si ultimul Y ocupabil de obstacole</param>
        public void Reposition(Vector2 topLeftVisualPos,List<InLevelBlock> left, List<InLevelBlock> right)
        {
            _leftWalls = left;
            _rightWalls = right;
            _pos = topLeftVisualPos;
            
            SetStripsData();
            SetShuffledStrips();
        }

        private void SetShuffledStrips()
        {
            _shuffledStrips.Clear();
            foreach (var strip in _strips)
            {
                if (!strip.IsInUse) break;
                _shuffledStrips.Add(strip);
            }
        }

        /// <summary>
        /// Metoda ce returneaza o locatie libera de pe grid in functie de cerintele furnizate prin location si side
        /// </summary>
        /// <param name="side"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public LocationResult GetObstacleLocation(SimpleObstacleLocation location, EInLevelBlockSide side)
        {
            _shuffler.InPlaceShuffle(_shuffledStrips, Random);
            return TryGetObstacleLocation(location, side);
        }

        private LocationResult TryGetObstacleLocation(SimpleObstacleLocation location, EInLevelBlockSide side)
        {
            foreach (ObstacleStrip strip in _shuffledStrips)
                if (strip.HasObstacleLocation(location, side))
                    return strip.GetLocation(location, side);
            return null;
        }

        /// <summary>
        /// Metoda similara cu GetObstacleLocation, pentru mai multe cereri dintr-o singura amestecare
        /// </summary>
        /// <param name="locations"></param>
        /// <param name="sides"></param>
        /// <returns></returns>
        public LocationResult[] GetObstacleLocations(SimpleObstacleLocation[] locations, EInLevelBlockSide[] sides)
        {
            _shuffler.InPlaceShuffle(_shuffledStrips, Random);
            List<LocationResult> lrs = new List<LocationResult>();
            for (int i = 0; i < locations.Length; i++)
            {
                SimpleObstacleLocation loc = locations[i];
                EInLevelBlockSide sid = sides[i];
                LocationResult plResult = TryGetObstacleLocation(loc, sid);
                if (plResult != null)
                    plResult.Occupy();
                lrs.Add(plResult);
            }
            foreach (LocationResult lr in lrs)
                if (lr != null)
                    lr.Free();
            return lrs.ToArray();
        }

        /// <summary>
        /// returneaza toate strip-urile care au o locatie libera de locatia respectiva
        /// </summary>
        /// <param name="location"></param>
        /// <param name="side"></param>
        /// <returns></returns>
        public IEnumerable<LocationResult> GetAllObstacleLocations(SimpleObstacleLocation location, EInLevelBlockSide side)
        {
            _shuffler.InPlaceShuffle(_shuffledStrips, Random);
            List<LocationResult> found = new List<LocationResult>();
            foreach (ObstacleStrip strip in _shuffledStrips)
                if (strip.HasObstacleLocation(location, side))
                    found.Add(strip.GetLocation(location, side));
            return found;
        }

        public IEnumerable<LocationResult> GetAllLocations()
        {
            _shuffler.InPlaceShuffle(_shuffledStrips, Random);
            foreach (ObstacleStrip strip in _shuffledStrips)
                foreach (LocationResult res in strip.GetFreeLocations())
                    yield return res;
        }

        public List<ObstacleStrip> Strips
        {
            get { return _strips; }
        }

        public ObstacleStrip[] StripsInUse
        {
            get { return _strips.Where(s => s.IsInUse).ToArray(); }
        }

        public List<ObstacleStrip> ShuffledStrips()
        {
            _shuffler.InPlaceShuffle(_shuffledStrips, Random);
            return _shuffledStrips;
        }
        #endregion

        #region Private

        /// <summary>
        /// Metoda ce seteaza datele strip-urilor in functie de wallefurile date. 
        /// La final toate strip-urile vor fi ok.
        /// </summary>
        private void SetStripsData()
        {
            IEnumerator<InLevelBlock> left = _leftWalls.GetEnumerator();
            IEnumerator<InLevelBlock> right = _rightWalls.GetEnumerator();
            
            left.MoveNext();
            right.MoveNext();

            //for-ul da practic forma generatorului de obstacle pe lung.u.
            //pentru fiecare strip(linie) vom calcula:
            //a. daca este free sau busy (is in use)
            //b. bloacul din stanga si dreapta
            //c. daca are free celulele side/mid
            int i;
            for (i = 0; i < _stripCount; i++)
            {
                float height = i * _stripHeight + _pos.Y;
            
                if (!MaybeAdvanceInBlockList(height, left)) break;
                if (!MaybeAdvanceInBlockList(height, right)) break;

                ObstacleStrip strip = _strips[i];
                strip.IsInUse = true;
                strip.Reposition(left.Current, right.Current, height);
                
                SetStartEnd(height, left.Current, out strip.LeftIsStart, out strip.LeftIsEnd);
                SetStartEnd(height, right.Current, out strip.RightIsStart, out strip.RightIsEnd);
                
                float startLeft = EnvironmentLevel.LineXAtHeight(left.Current.UniLine, height);
                float startRight = EnvironmentLevel.LineXAtHeight(right.Current.UniLine, height);
                float endLeft = EnvironmentLevel.LineXAtHeight(left.Current.UniLine, height + _stripHeight);
                float endRight = EnvironmentLevel.LineXAtHeight(right.Current.UniLine, height + _stripHeight);
                
                strip.DeltaGridXStart = (int)Math.Round((startRight - startLeft) / 130f);
                strip.DeltaGridXEnd = (int)Math.Round((endRight - endLeft) / 130f);
            }

            StripsInUseCount = i;
            for(;i<_stripCount;i++)
                _strips[i].IsInUse = false;
        }

        private bool MaybeAdvanceInBlockList(float y, IEnumerator<InLevelBlock> ieb)
        {
            return !(y > ieb.Current.UniLine.EndingPoint.Y - Epsilon) || ieb.MoveNext();
        }

        private void SetStartEnd(float y, InLevelBlock ilb, out bool isStart, out bool isEnd)
        {
            isStart = Math.Abs(y - ilb.UniLine.StartingPoint.Y) < Epsilon;
            isEnd = Math.Abs(y + _stripHeight - ilb.UniLine.EndingPoint.Y) < Epsilon;
        }

        #endregion
    }
}
