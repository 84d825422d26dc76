/*
 * Kinds of level artefact; FinishLine is currently the only one.
 */
namespace Chicken
{
    public enum EArtefact
    {
        FinishLine
    }
}
