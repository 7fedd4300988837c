using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Systems
{
    /// <summary>
    /// The saved station layout, layout.txt in Application.persistentDataPath: one row a line
    /// (y = line, x = column), numbers separated by spaces. A number indexes
    /// GameController.stations; 0 keeps the holder.
    /// </summary>
    public class Layout
    {
        private readonly int[][] cells;

        private Layout(int[][] cells)
        {
            this.cells = cells;
        }

        /// <summary>
        /// Returns null when no layout is saved.
        /// </summary>
        public static Layout LoadLayout()
        {
            var path = Path.Combine(Application.persistentDataPath, "layout.txt");
            if (!File.Exists(path))
            {
                return null;
            }

            return new Layout(File.ReadAllLines(path)
                .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray())
                .ToArray());
        }

        public int Get(int x, int y)
        {
            // Cells beyond the saved rows and columns keep their holder.
            return y < cells.Length && x < cells[y].Length ? cells[y][x] : 0;
        }
    }
}
