/*
 * One compile-time flag, ShowQuitButton, set to true.
 */
namespace RalraNix
{
public static class Config
{
	public const bool ShowQuitButton = true;
}
}
