namespace Host
{
    /// <summary>
    /// The start of the program. No Unity runs here, so this does Unity's part: builds the scene, runs
    /// the frame loop and takes the user's actions from standard input (see Session).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Session.Run(System.Console.In, System.Console.Out);
        }
    }
}
