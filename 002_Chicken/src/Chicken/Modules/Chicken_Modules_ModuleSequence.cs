using System;
using System.Xml.Serialization;
using Chicken.Environment;
using Chicken.Obstacles.Data;

namespace Chicken.Modules
{
    
    /// <summary>
    /// XmlType sets the element name under which XmlSerializer reads and writes this type.
    /// </summary>
    [XmlType(TypeName = "Obstacle")]
    public class RandomlyPlacedObstacle
    {
        [XmlAttribute]
        public EObstacle Name;
        [XmlAttribute]
        public int Count;
    }

    [XmlType(TypeName = "Collectible")]
    public class RandomlyPlacedCollectible
    {
        [XmlAttribute]
        public ECollectible Name;
        [XmlAttribute]
        public int Count;
    }

    /// <summary>
    /// Classe ce desemneaza pozitiile zidurilor la start-ul modulului
    /// </summary>
    public class ModuleWalls
    {
        /// <summary>
        /// Pozitiile predefinite ale zidurilor la start-ul modulului
        /// </summary>
        public PredefinedWalls PredefinedWalls;
        /// <summary>
        /// Pozitiile random ale zidurilor la start-ul modulului
        /// </summary>
        public RandomWalls RandomWalls;

        /// <summary>
        /// -1 marks the height as not yet computed. The value is cached on the first read, so later
        /// changes to RandomWalls or PredefinedWalls are not picked up.
        /// </summary>
        private int _height = -1;
        /// <summary>
        /// Inaltimea growth-ului pe care il acopera zidurile
        /// </summary>
        public int Height
        {
            get
            {
                //calculam doar prima data
                if (_height == -1)
                {
                    //calculam inaltimea
                    _height = ComputeHeight();
                }

                return _height;

            }
        }

        /// <summary>
        /// Latimea cu care se incepe scrierea strip-urilor pentru obstacole la inceputul modulului
        /// </summary>
        public int StartWidth
        {
            get
            {
                // RandomWalls wins when both are set, matching ComputeHeight; PredefinedWalls is
                // read only when RandomWalls is null.
                if (RandomWalls != null)
                {
                    return RandomWalls.Width;
                }
                else
                {
                    return PredefinedWalls.StartWidth;
                }
            }
        }

        private int ComputeHeight()
        {
            //verificam in primul radul daca avem zidurile generate random sau predefinite
            if (RandomWalls != null)
            {
                //avem random, accesam doar inaltimea generarii pt random walls
                return RandomWalls.Height;
            }
            else
            {
                //predefinite. inspectam de fiecare data wallef-urile pozitionate la stanga, listate
                //in PredefinedWalls si acesam proprietatea y care ne spune cate strip-uri de marimea
                //OBSTACLES_STRIP_HEIGH ocupa
                int height = 0;
                // Only the left walls are summed; right walls do not add to the height. Example:
                // left walls with Y of 2 and 3 give a height of 5 strips. LeftWalls stays null
                // until the Left attribute has been assigned.
                foreach (WallDef wall in PredefinedWalls.LeftWalls)
                {
                    height += wall.Y;
                }
                return height;
            }
        }
    }

    /// <summary>
    /// Clasa ce descrie pozitiile random ale zidurilor la incepustul unui modul
    /// </summary>
    public class RandomWalls
    {
        /// <summary>
        /// Latimea pe care pot sa o ocupe zidurile la incepustul modulului
        /// </summary>
        [XmlAttribute]
        public int Width;
        /// <summary>
        /// Inaltimea modulului pentru care se poate genera random
        /// </summary>
        [XmlAttribute]
        public int Height;
    }
    
    public class PredefinedWalls
    {
        /// <summary>
        /// Se poate schimba treapta current to new sau new to current.
        /// </summary>
        [XmlAttribute]
        public bool IsXInvertible;
        [XmlAttribute]
        public int StartWidth;
        private string _leftWallsString;
        [XmlAttribute("Left")]
        public string LeftWallsString
        {
            get
            {
                return _leftWallsString;
            }
            set
            {
                _leftWallsString = value;
                // Parsing happens in the setter, so when XmlSerializer assigns the Left attribute,
                // LeftWalls is filled at the same time. Assigning LeftWalls directly does not
                // update this string, and LeftWalls itself is never serialized.
                LeftWalls = WallDef.ParseArray(value);
            }
        }
        [XmlIgnore]
        public WallDef[] LeftWalls;
        private string _rightWallsString;
        [XmlAttribute("Right")]
        public string RightWallsString
        {
            get
            {
                return _rightWallsString;
            }
            set
            {
                _rightWallsString = value;
                // Same rule as the left side: RightWalls is rebuilt from the Right attribute on
                // every assignment.
                RightWalls = WallDef.ParseArray(value);
            }
        }
        [XmlIgnore]
        public WallDef[] RightWalls;
    }

  

    #region Obstacole in pozitii certe

    /// <summary>
    /// XmlInclude lets XmlSerializer read and write the derived types wherever this abstract type
    /// is declared.
    /// </summary>
    [XmlInclude(typeof(SingleObstacle))]
    [XmlInclude(typeof(ObstOrGroup))]
    public abstract class ObstacleChoiceList
    {
        /// <summary>
        /// Every choice list exposes its candidates as placeholders, whether it holds one fixed
        /// obstacle or several options.
        /// </summary>
        public abstract ObstaclePlaceholder[] ObstaclePlaceholders { get; }
    }

    /// <summary>
    /// Similar cu SingleObstacle ce plaseaza un singur obstacol, insa aici se organizeaza un grup de obstacole
    /// si se alage unul random
    /// </summary>
    public class ObstOrGroup : ObstacleChoiceList
    {
        /// <summary>
        /// Array-ul de obstacole de unde se va alege
        /// </summary>
        public ObstaclePlaceholder[] Obstacles;

        /// <summary>
        /// Proprietatea ce returneaza obstacolele ce vor fi create, fiecare cu placementRequestul ales
        /// in cazul acestei clase se va rezerva numai un PlacementRequest
        /// </summary>
        public override ObstaclePlaceholder[] ObstaclePlaceholders
        {
            // Returns the configured array itself; no random choice among these entries is made
            // here.
            get { return Obstacles; }
        }
    }

    /// <summary>
    /// Clasa descrie obstacolul asigurat intr-o anumita pozitie
    /// </summary>
    public class SingleObstacle : ObstacleChoiceList
    {
        /// <summary>
        /// Numele obstacolului pe care il vom plasa
        /// </summary>
        [XmlAttribute]
        public EObstacle Name;
        /// <summary>
        /// Faza obstacolului la inceputul jocului. Valoarea se scisa daca se doreste faza random
        /// </summary>
        [XmlAttribute]
        public float Phase = float.NaN;
        /// <summary>
        /// Pozitia unde va fi plasat obstacolul
        /// </summary>
        [XmlAttribute]
        public ELocation Location;
        /// <summary>
        /// Strip-ul ales ca reper pentru plasarea obstacolului
        /// </summary>
        [XmlAttribute]
        public int StripOffset;


        public override ObstaclePlaceholder[] ObstaclePlaceholders
        {
            // Built on first read and cached, so the same array is returned every time. Later
            // edits to Name, Phase, Location or StripOffset are not reflected.
            get { return _cachedData ?? (_cachedData = new ObstaclePlaceholder[] {ComputeData()}); }
        }

        private ObstaclePlaceholder[] _cachedData;

        private ObstaclePlaceholder ComputeData()
        {
            //transformam intr-un wrapper pentru a putea refolosi clasele de obstacole predefinite
            MultiPlaceholder mp = new MultiPlaceholder(Name, Phase, new ObstaclePlacementRequest[]
                {
                    new ObstaclePlacementRequest
                        {
                            Location = Location,
                            Name = Name.ToString(),
                            StripOffset = StripOffset
                        }
                });
            return mp;
        }
    }

    /// <summary>
    /// Clasa descrie felul in care obstacolele pot fii alegea sau plasate
    /// </summary>
    [XmlInclude(typeof(MultiPlaceholder))]
    [XmlInclude(typeof(SinglePlaceholder))]
    public abstract class ObstaclePlaceholder
    {
        /// <summary>
        /// Numele obstacolului
        /// </summary>
        public abstract EObstacle ObstacleName { get; }
        /// <summary>
        /// Faza intiala de plasare a obstacolului
        /// </summary>
        public abstract float InitialPhase { get; }
        /// <summary>
        /// Lista de placement requesturi pentru obstacol
        /// </summary>
        public abstract ObstaclePlacementRequest[] ObstaclePlacementRequests { get; }
    }

    /// <summary>
    /// Clasa ce reprezinta un placeholder complet de un anumit fel.
    /// Contine toate datele necesare crearii, inclusive request-urile in sine.
    /// </summary>
    public class MultiPlaceholder : ObstaclePlaceholder
    {
        public MultiPlaceholder()
        {
            // XmlSerializer needs a parameterless constructor. NaN marks a phase that was not
            // given; since NaN never equals itself, test it with float.IsNaN rather than ==.
            Phase = float.NaN;    
        }

        public MultiPlaceholder(EObstacle name, float phase, ObstaclePlacementRequest[] placementRequests)
        {
            Name = name;
            Phase = phase;
            PlacementRequests = placementRequests;
        }

        public override EObstacle ObstacleName
        {
            get { return Name; }
        }

        public override float InitialPhase
        {
            get { return Phase; }
        }

        public override ObstaclePlacementRequest[] ObstaclePlacementRequests
        {
            get { return PlacementRequests; }
        }

        [XmlAttribute]
        public EObstacle Name;
        [XmlAttribute]
        public float Phase = float.NaN;
        /// <summary>
        /// Not an attribute, so XmlSerializer reads the requests from child elements.
        /// </summary>
        public ObstaclePlacementRequest[] PlacementRequests;
    }

    /// <summary>
    /// Clasa ce reprezinta un placeholder partial.
    /// </summary>
    public class SinglePlaceholder : ObstaclePlaceholder
    {
        public SinglePlaceholder()
        {
            Phase = float.NaN;
        }

        private ObstaclePlacementRequest CreateRequest()
        {
            var ppr = new ObstaclePlacementRequest
                                     {
                                         Location = Location,
                                         StripOffset = StripOffset,
                                         Name = ObstacleName.ToString()
                                     };
            return ppr;
        }

        public override EObstacle ObstacleName
        {
            get { return Name; }
        }

        public override float InitialPhase
        {
            get { return Phase; }
        }

        public override ObstaclePlacementRequest[] ObstaclePlacementRequests
        {
            // Created once and cached; changes to Location, StripOffset or Name made afterwards do
            // not reach the request.
            get { return _requests ?? (_requests = new ObstaclePlacementRequest[] { CreateRequest() }); }
        }

        private ObstaclePlacementRequest[] _requests;
        [XmlAttribute]
        public EObstacle Name;
        [XmlAttribute]
        public float Phase = float.NaN;
        [XmlAttribute]
        public ELocation Location;
        [XmlAttribute]
        public int StripOffset;
    }
    
    /// <summary>
    /// Clasa ce desemneaza cerinta de plasare in anumit strip, la o anumita pozitie
    /// </summary>
    public class PlacementRequest
    {
        /// <summary>
        /// Locatia unde va fi scris un obstacol/coleactabil/unelteva. Nu ofera o asigurare de plasare.
        /// </summary>
        [XmlAttribute]
        public ELocation Location;
        /// <summary>
        /// Strip-ul care va fi ocupat de locatia descrisa.
        /// </summary>
        [XmlAttribute]
        public int StripOffset;
    }
    
    /// <summary>
    /// Cerinta de obstacol pentru plasarea lui in anumit loc
    /// </summary>
    public class ObstaclePlacementRequest : PlacementRequest
    {
        /// <summary>
        /// Numele obstacolului
        /// </summary>
        [XmlAttribute]
        public String Name;
    }

    #endregion



    #region Coleactabile individale

    /// <summary>
    /// Descrierea un set de coleactabile de pus in diferite locatii
    /// </summary>
    [XmlInclude(typeof(CollOrGroup))]
    [XmlInclude(typeof(SingleCollectible))]
    [XmlInclude(typeof(SameLocationCollOrGroup))]
    public abstract class CollectibleChoiceList
    {
        /// <summary>
        /// Set de posibilitati de coleactabile de unde se va alege
        /// </summary>
        public abstract CollectiblePlaceholder[] CollectibleChoices { get; }
    }

    /// <summary>
    /// Lista de coleactabile din care se alege unul random.
    /// </summary>
    /// <remarks>
    /// Similar cu ObstOrGroup dar aici avem o lista de coleactabile care pot fi puse in locatii diferite.
    /// </remarks>
    public class CollOrGroup : CollectibleChoiceList
    {
        /// <summary>
        /// Lista de posibilitati de coleactabile
        /// </summary>
        public CollectiblePlaceholder[] Collectibles;
        /// <summary>
        /// Set de posibilitati de coleactabile de unde se va alege
        /// </summary>
        public override CollectiblePlaceholder[] CollectibleChoices
        {
            get { return Collectibles; }
        }
    }

    /// <summary>
    /// Similar cu CollOrGroup, insa toate optiunile se plaseaza in aceeasi locatie
    /// </summary>
    public class SameLocationCollOrGroup : CollectibleChoiceList
    {
        /// <summary>
        /// Locatie pe care se va plasa colectibilul ales random
        /// </summary>
        [XmlAttribute]
        public ELocation Location;

        /// <summary>
        /// Stripul pe care optiunile se vor plasa
        /// </summary>
        [XmlAttribute]
        public int StripOffset;

        /// <summary>
        /// Numele optiulor
        /// </summary>
        public ECollectible[] Names;

        /// <summary>
        /// Mentine lista de colectibile pe care este disponibila optiunea
        /// </summary>
        public override CollectiblePlaceholder[] CollectibleChoices
        {
            get
            {
                // Computed on the first read; later changes to Names, Location or StripOffset do
                // not rebuild the array.
                if (_cachedData == null)
                    ComputeCachedData();
                return _cachedData;
            }
        }

       
        //calculam optiunile pentru colectibile
        private void ComputeCachedData()
        {
            // One placeholder per name, all sharing the same Location and StripOffset. An empty
            // Names gives an empty array, and the result is cached after the first read.
            _cachedData = new CollectiblePlaceholder[Names.Length];
            for (int i = 0; i < Names.Length; i++)
            {
                _cachedData[i] = new CollectiblePlaceholder
                                        {
                                            Location = Location,
                                            StripOffset = StripOffset,
                                            Name = Names[i]
                                        };
            }
        }

        private CollectiblePlaceholder[] _cachedData;
    }
    
    /// <summary>
    /// Coleactabil ce va fi plasat asigurat intr-o anumita loc
    /// </summary>
    public class SingleCollectible : CollectibleChoiceList
    {
        /// <summary>
        /// Locatie pe care se va plasa colectibilul
        /// </summary>
        [XmlAttribute]
        public ELocation Location;

        /// <summary>
        /// Stripul pe care se va plasa
        /// </summary>
        [XmlAttribute]
        public int StripOffset;

        /// <summary>
        /// Numele colectibilului
        /// </summary>
        [XmlAttribute]
        public ECollectible Name;

        /// <summary>
        /// Mentine lista de colectibile pe care este disponibila optiunea
        /// </summary>
        public override CollectiblePlaceholder[] CollectibleChoices
        {
            get
            {
                //calculam colectabilele numai o singura data, daca nu a fost facut, si tinem in cache
                //lista de pozitii posibile
                if (_cachedData == null)
                    ComputeCachedData();
                return _cachedData;
            }
        }

        //calculeaza placeholderul
        private void ComputeCachedData()
        {
            // A single placeholder, built once and cached like the other choice lists.
            _cachedData = new CollectiblePlaceholder[] {new CollectiblePlaceholder
                                        {
                                            Location = Location,
                                            Name = Name,
                                            StripOffset = StripOffset
                                        }
            };
        }

        private CollectiblePlaceholder[] _cachedData;
    }
    

    /// <summary>
    /// Clasa ce descrie o pozitie+optiune de coleactabil
    /// </summary>
    public class CollectiblePlaceholder
    {
        /// <summary>
        /// Pozitia la care se va afla coleactabilul
        /// </summary>
        [XmlAttribute]
        public ELocation Location;

        /// <summary>
        /// Stripul la care se va afla
        /// </summary>
        [XmlAttribute]
        public int StripOffset;

        /// <summary>
        /// Numele colectabilului
        /// </summary>
        [XmlAttribute]
        public ECollectible Name;

        private PlacementRequest _placementRequest;
        /// <summary>
        /// Request-ul de plasare aferent colectibilului
        /// </summary>
        public PlacementRequest PlacementRequest
        {
            get
            {
                // Created on first read and cached, so a Location or StripOffset changed
                // afterwards is not reflected in the request.
                return _placementRequest ?? (_placementRequest = new PlacementRequest {Location = Location, StripOffset = StripOffset});
            }
        }
    }

    #endregion
    
    #region Configurari pentru plasarea grupurilor de coleactabile

    /// <summary>
    /// Cerintele pentru plasarea unei linii de porumb
    /// </summary>
    public class CornPlacementRequest
    {
        /// <summary>
        /// Lungimea liniei de porumb
        /// </summary>
        [XmlAttribute]
        public int CornLineLength;

        /// <summary>
        /// Locatia pe care urmeaza sa fie plasate colectibilele
        /// </summary>
        [XmlAttribute]
        public ELocation Location;

        /// <summary>
        /// Stripul offset fata de inceputul lor
        /// </summary>
        [XmlAttribute]
        public int StripOffset;
    }

    #endregion
}
