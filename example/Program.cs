// The start: plays the colouring book from commands read one a line (see README.md).
using System;

Game game = new Game();
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        string output = game.run(line);
        if (output != null)
        {
            Console.WriteLine(output);
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
