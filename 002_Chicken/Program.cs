namespace Chicken
{
    public static class Program
    {
        public static void Main()
        {
            using (var game = new FallingGame())
            {
                game.Run();
            }
        }
    }
}
