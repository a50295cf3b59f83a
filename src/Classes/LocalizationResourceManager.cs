using System.Resources;

namespace Sync.Classes
{
    /// <summary>
    /// Gives the user-interface strings of Strings.resx for the current UI culture.
    /// </summary>
    public sealed class LocalizationResourceManager
    {
        public static LocalizationResourceManager Instance { get; } = new LocalizationResourceManager();

        private readonly ResourceManager resourceManager =
            new ResourceManager("Sync.Classes.Strings", typeof(LocalizationResourceManager).Assembly);

        private LocalizationResourceManager()
        {
        }

        public string GetLocalizedString(string key)
        {
            return resourceManager.GetString(key);
        }
    }
}
