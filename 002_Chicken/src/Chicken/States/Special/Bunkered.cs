/*
 * Frozen state with a stronger horizontal push: 500 instead of 160.
 */
namespace Chicken.States.Special
{
    class Bunkered : Frozen
    {
        protected override float CubeMoveForce
        {
            get
            {
                return 500;
            }
        }
    }
}
