using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TapHeroStart start = new TapHeroStart();
            Console.WriteLine(start.Boot());

            string line;
            while (!start.Finished && !Application.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string answer = start.Execute(line);
                if (answer.Length > 0)
                    Console.WriteLine(answer);
            }

            PlayerLoop.Quit();
            PlayerPrefs.Save();
            return 0;
        }
    }
}
