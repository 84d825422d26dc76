/*
 * Initialization contract that reports completion through InitDone, with an initialized flag and
 * any initialization error.
 */
using Microsoft.Xna.Framework;

namespace Chicken.Score.Initializers
{
    public delegate void InitDoneHandler(IInitializer sender);

    public interface IInitializer
    {
        void Init();
        bool IsInitialized { get; }
        InitializationException InitializationError { get; }
        event InitDoneHandler InitDone;
    }
}
