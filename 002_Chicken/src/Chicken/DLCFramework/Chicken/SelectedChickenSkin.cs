/*
 * Mutable holder for one chicken skin id, with no validation.
 */
namespace Chicken.DLCFramework.Chicken
{
    public class SelectedChickenSkin
    {
        public int Id { get; set; }
    }
}
