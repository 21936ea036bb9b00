// The scenes and prefabs of the game, built in code from the project's own components (step 5 fills them in).
namespace CraftingDeadHost
{
    public static class Scenes
    {
        public static void Register()
        {
            Prefabs.Register();
        }
    }
}
