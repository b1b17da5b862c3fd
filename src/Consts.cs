/*
 * Shared constants: the asset-menu root used in CreateAssetMenu paths and the names of the game's
 * scenes.
 */
namespace RalraNix
{
    public class Consts
    {
        public const string MenuItemRoot = "Rise And Shine";

        public const string FirstLevelSceneName = "GameField";
        
        public const string PreloadSceneName = "Preload";
        
        public const string MainMenuSceneName = "MainMenu";
    }
}
