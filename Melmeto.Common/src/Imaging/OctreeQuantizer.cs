/*
 * Reduces an image's colours with an octree: each pixel is filed down the tree by one bit of red,
 * green and blue per level, to maxColorBits levels. Whenever there are more than maxColors leaves,
 * the deepest branch is folded into one leaf that averages its pixels. GetOptimumColors returns the
 * leaves that cover the most pixels, most first. Fully transparent pixels carry no colour and are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

namespace Melmeto.Common.Imaging
{
    public class OctreeQuantizer
    {
        /// <summary>
        /// One colour of the reduced palette and the number of pixels it stands for.
        /// </summary>
        public class ColorInformation
        {
            public ColorInformation(Color color, int pixelCount)
            {
                Color = color;
                PixelCount = pixelCount;
            }

            public Color Color { get; private set; }

            public int PixelCount { get; private set; }
        }

        private class Node
        {
            public long Red, Green, Blue;
            public int PixelCount;
            public bool IsLeaf;
            public Node[] Children;
        }

        private readonly int maxColors;
        private readonly int maxColorBits;
        private List<Node>[] reducible;
        private int leafCount;

        public OctreeQuantizer(int maxColors, int maxColorBits)
        {
            this.maxColors = maxColors;
            this.maxColorBits = maxColorBits;
        }

        public IList<ColorInformation> GetOptimumColors(Image image, int count)
        {
            var root = new Node();
            reducible = new List<Node>[maxColorBits];
            for (int i = 0; i < maxColorBits; i++)
                reducible[i] = new List<Node>();
            reducible[0].Add(root);
            leafCount = 0;

            using (var bitmap = new Bitmap(image))
            {
                var data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var pixels = new int[data.Height * data.Width];
                for (int y = 0; y < data.Height; y++)
                    Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * data.Width, data.Width);
                bitmap.UnlockBits(data);

                foreach (int argb in pixels)
                {
                    var color = Color.FromArgb(argb);
                    if (color.A == 0)
                        continue;
                    AddColor(root, color, 0);
                    while (leafCount > maxColors)
                        Reduce();
                }
            }

            var leaves = new List<Node>();
            CollectLeaves(root, leaves);
            return leaves.OrderByDescending(n => n.PixelCount).Take(count)
                .Select(n => new ColorInformation(Color.FromArgb((int)(n.Red / n.PixelCount), (int)(n.Green / n.PixelCount), (int)(n.Blue / n.PixelCount)), n.PixelCount))
                .ToList();
        }

        private void AddColor(Node node, Color color, int level)
        {
            while (!node.IsLeaf)
            {
                int shift = 7 - level;
                int index = ((color.R >> shift) & 1) << 2 | ((color.G >> shift) & 1) << 1 | ((color.B >> shift) & 1);
                if (node.Children == null)
                    node.Children = new Node[8];
                if (node.Children[index] == null)
                {
                    var child = new Node();
                    if (level + 1 == maxColorBits)
                    {
                        child.IsLeaf = true;
                        leafCount++;
                    }
                    else
                        reducible[level + 1].Add(child);
                    node.Children[index] = child;
                }
                node = node.Children[index];
                level++;
            }
            node.Red += color.R;
            node.Green += color.G;
            node.Blue += color.B;
            node.PixelCount++;
        }

        /// <summary>
        /// Folds the children of the most recent branch on the deepest level into that branch.
        /// </summary>
        private void Reduce()
        {
            int level = maxColorBits - 1;
            while (reducible[level].Count == 0)
                level--;
            var node = reducible[level][reducible[level].Count - 1];
            reducible[level].RemoveAt(reducible[level].Count - 1);

            int children = 0;
            foreach (var child in node.Children.Where(c => c != null))
            {
                node.Red += child.Red;
                node.Green += child.Green;
                node.Blue += child.Blue;
                node.PixelCount += child.PixelCount;
                children++;
            }
            node.Children = null;
            node.IsLeaf = true;
            leafCount -= children - 1;
        }

        private static void CollectLeaves(Node node, List<Node> leaves)
        {
            if (node.IsLeaf)
            {
                if (node.PixelCount > 0)
                    leaves.Add(node);
                return;
            }
            if (node.Children != null)
                foreach (var child in node.Children.Where(c => c != null))
                    CollectLeaves(child, leaves);
        }
    }
}
