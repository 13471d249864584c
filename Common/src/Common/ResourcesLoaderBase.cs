namespace Common
{
    /// <summary>
    /// Wskazuje zasoby programu po nazwie.
    /// </summary>
    public abstract class ResourcesLoaderBase
    {
        /// <summary>
        /// Pełna ścieżka dźwięku o podanej nazwie (np. "Sounds\ding.wav").
        /// </summary>
        public abstract string GetSound(string name);
    }
}
