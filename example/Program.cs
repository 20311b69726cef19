using System;

/// <summary>
/// Entry point: plays Unity's part. It builds the scene, runs its first frame, then reads commands from stdin, one a
/// line (see Commands), until `quit` or the end of input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Run(line))
        {
        }
    }
}
