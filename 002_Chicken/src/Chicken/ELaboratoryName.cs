/*
 * Laboratories are numbered from zero, with negative values for None and Trial.
 */
namespace Chicken
{
    public enum ELaboratoryName
    {
        None = -1,
        Hatchery = 0,
        Butchery,
        Cemetery,
        Military,
        Physics,
        Aquarium,
        Ninja,
        Trial = -2
    }
}
