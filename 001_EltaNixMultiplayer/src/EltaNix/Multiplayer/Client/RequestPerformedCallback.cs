namespace EltaNix.Multiplayer.Client
{
    /// <summary>
    /// The callback used by various Client classes when performing REST requests.
    /// </summary>
    /// <param name="result">A ServiceClientOperationResult containing the result of the requested operation.</param>
    public delegate void RequestPerformedCallback(ServiceClientOperationResult result);
}
