namespace BelleVia.Configuration
{
    /// <summary>
    /// What the terminal remembers between sessions: the last server user and the environment.
    /// </summary>
    public interface IApplicationProfileCache
    {
        string Environment { get; }
        string Username { get; set; }
        string Password { get; set; }
        void Load();
        void Save();
    }
}
