using System;

// The start: does the engine's part and no more. It grows as the managers join the build.
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("Game assembly loaded: " + typeof(DB.IDAOTable).Assembly.GetName().Name);
        return 0;
    }
}
