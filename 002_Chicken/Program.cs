namespace Chicken
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var game = new FallingGame())
            {
                Microsoft.Phone.Shell.PhoneApplicationService.Current.Attach(game);
                HandLaunchParameters(game, args);
                game.Run();
            }
        }

        // The phone hands the game the query of the pinned tile it was started from (Start=Butchery);
        // here the command line's Key=Value arguments stand for it.
        internal static void HandLaunchParameters(Microsoft.Xna.Framework.Game game, string[] args)
        {
            foreach (string arg in args)
            {
                string[] pair = arg.Split('=', 2);
                if (pair.Length == 2)
                {
                    game.LaunchParameters[pair[0]] = pair[1];
                }
            }
        }
    }
}
