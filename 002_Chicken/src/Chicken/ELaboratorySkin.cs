namespace Chicken
{
    /// <summary>
    /// Don't change the order of elements!
    /// </summary>
    public enum ELaboratorySkin
    {
        HatcheryDefault,
        /// <summary>
        /// Adding a skin here shifts the value of every later default skin.
        /// </summary>
        HatcherySkin1,

        ButcheryDefault,

        CemeteryDefault,

        MilitaryDefault,

        PhysicsDefault,

        AquariumDefault,

        NinjaDefault,
    }
}
