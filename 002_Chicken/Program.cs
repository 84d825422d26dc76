namespace Chicken
{
    public static class Program
    {
        public static void Main()
        {
            using (var game = new FallingGame())
            {
                Microsoft.Phone.Shell.PhoneApplicationService.Current.Attach(game);
                game.Run();
            }
        }
    }
}
