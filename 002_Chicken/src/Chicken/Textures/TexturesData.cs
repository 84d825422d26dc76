/*
 * Chooses the sprite names for the mid and first scrolling layers from the current laboratory,
 * read from the gameplay screen's experiment on each call. The lists only differ in length: mid
 * lists always count up from bLayer21 and first lists from bLayer11. Each call returns a new
 * array.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Textures
{
	internal class TexturesData
	{
		public static string[] GetMidLayers()
		{
			// The laboratory must already be set on the running experiment, because
			// LevelTexturesScroller.LoadContent calls this while loading.
			ELaboratoryName currentLabType = GameComponents.Instance.GameplayScreen.Experiment.LaboratoryRuntimeData.Name;
			
            // Mid layer counts: Hatchery and Butchery 3, Cemetery 1, Aquarium and Ninja 2.
            // Military, Physics and any other laboratory get 5.
            switch(currentLabType)
            {
                case ELaboratoryName.Hatchery:
                {
                    return new string[]{ "bLayer21", 
                        "bLayer22", "bLayer23" };
                }
                case ELaboratoryName.Butchery:
                {
                    return new string[]{ "bLayer21", 
                        "bLayer22", "bLayer23" };
                }
                case ELaboratoryName.Cemetery:
                {
                    return new string[]{ "bLayer21"};
                }
                case ELaboratoryName.Aquarium:
                {
                     return new string[]{ "bLayer21", 
                        "bLayer22"};
                }
                case ELaboratoryName.Ninja:
                {
                     return new string[]{ "bLayer21", "bLayer22"};
                }
                case ELaboratoryName.Military:
                {
                     return new string[]{ "bLayer21", "bLayer22", "bLayer23", "bLayer24", "bLayer25" };
                }
                case ELaboratoryName.Physics:
                {
                     return new string[]{ "bLayer21", "bLayer22", "bLayer23", "bLayer24", "bLayer25" };
                }
                // Any laboratory not listed gets the full five mid layers, the same as Military
                // and Physics.
                default:
                {
                     return new string[]{ "bLayer21", "bLayer22", "bLayer23", "bLayer24", "bLayer25" };
                }
                
            } 
		}
		
		public static string[] GetFirstLayers()
		{
			ELaboratoryName currentLabType = GameComponents.Instance.GameplayScreen.Experiment.LaboratoryRuntimeData.Name;
			
			// First layer counts: Hatchery 5, Butchery and Cemetery 4, Aquarium 9, Ninja 7,
			// Military 3. Physics and any other laboratory get 8.
			switch(currentLabType)
            {
                case ELaboratoryName.Hatchery:
                {
                    return new string[]{ "bLayer11", "bLayer12", 
                        "bLayer13", "bLayer14", "bLayer15" };
                }
                case ELaboratoryName.Butchery:
                {
                    return new string[]{ "bLayer11", "bLayer12", 
                       "bLayer13", "bLayer14"};
                }
                case ELaboratoryName.Cemetery:
                {
                    return new string[]{ "bLayer11", "bLayer12", 
                        "bLayer13", "bLayer14"};
                }
                case ELaboratoryName.Aquarium:
                {
                    // The longest list, bLayer11 through bLayer19.
                    return new string[]{ "bLayer11", "bLayer12", "bLayer13", "bLayer14",
						 "bLayer15", "bLayer16", "bLayer17", "bLayer18", "bLayer19"};
                }
                case ELaboratoryName.Ninja:
                {
                    return new string[]{ "bLayer11", "bLayer12", "bLayer13", "bLayer14",
						"bLayer15", "bLayer16", "bLayer17"};
                }
                case ELaboratoryName.Military:
                {
                    return new string[]{ "bLayer11", "bLayer12", "bLayer13"};
                }
                case ELaboratoryName.Physics:
                {
                    return new string[]{ "bLayer11", "bLayer12", "bLayer13", 
						"bLayer14", "bLayer15", "bLayer16", "bLayer17", "bLayer18" };
                }
                // Any laboratory not listed gets the same eight first layers as Physics.
                default:
                {
                    return new string[]{ "bLayer11", "bLayer12", "bLayer13", 
						"bLayer14", "bLayer15", "bLayer16", "bLayer17", "bLayer18" };
                }
            } 
		}
	}
}
