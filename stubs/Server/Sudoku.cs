// Stand-in for the game's web service (its store of daily puzzles): makes a Sudoku with one solution from a seed,
// in the form Map.LoadDefault(question, answer, hard) reads: 81 digits row by row, 0 for a blank in the question.
using System;
using System.Linq;

namespace SudokuServer
{
    public static class Sudoku
    {
        /// <summary>Givens left per difficulty 0..4 (fewer when no more can go without a second solution).</summary>
        static readonly int[] Givens = { 40, 35, 31, 28, 25 };

        public static (string question, string answer) Generate(int seed, int hard)
        {
            var rng = new Random(seed);
            var grid = new int[81];
            Fill(grid, rng);
            var answer = string.Concat(grid);
            var givens = 81;
            foreach (var i in Enumerable.Range(0, 81).OrderBy(_ => rng.Next()).ToList())
            {
                if (givens <= Givens[Math.Clamp(hard, 0, Givens.Length - 1)]) break;
                var n = grid[i];
                grid[i] = 0;
                if (CountSolutions(grid, 2) == 1) givens--;
                else grid[i] = n;
            }
            return (string.Concat(grid), answer);
        }

        static bool Fill(int[] g, Random rng)
        {
            var i = Array.IndexOf(g, 0);
            if (i < 0) return true;
            foreach (var n in Enumerable.Range(1, 9).OrderBy(_ => rng.Next()).ToList())
            {
                if (!Allowed(g, i, n)) continue;
                g[i] = n;
                if (Fill(g, rng)) return true;
            }
            g[i] = 0;
            return false;
        }

        /// <summary>Solutions of the grid, counted up to limit; fills the blank with the fewest candidates first.</summary>
        static int CountSolutions(int[] g, int limit)
        {
            int best = -1, bestCount = 10;
            for (int i = 0; i < 81 && bestCount > 1; i++)
            {
                if (g[i] != 0) continue;
                var c = 0;
                for (int n = 1; n <= 9; n++) if (Allowed(g, i, n)) c++;
                if (c < bestCount) { best = i; bestCount = c; }
            }
            if (best < 0) return 1;
            var found = 0;
            for (int n = 1; n <= 9 && found < limit; n++)
            {
                if (!Allowed(g, best, n)) continue;
                g[best] = n;
                found += CountSolutions(g, limit - found);
            }
            g[best] = 0;
            return found;
        }

        static bool Allowed(int[] g, int i, int n)
        {
            int r = i / 9, c = i % 9, box = r / 3 * 27 + c / 3 * 3;
            for (int k = 0; k < 9; k++)
                if ((r * 9 + k != i && g[r * 9 + k] == n) || (k * 9 + c != i && g[k * 9 + c] == n) || (box + k / 3 * 9 + k % 3 != i && g[box + k / 3 * 9 + k % 3] == n)) return false;
            return true;
        }
    }
}
