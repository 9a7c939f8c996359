/*
 * Computes 3-D Perlin gradient noise from a permutation table built once, when the class is first
 * used, by shuffling 0..255 with a Random seeded at 0, so the table comes out the same on each
 * run. GetNoise hashes the corners of the integer cell holding the point through that table. It
 * then blends the gradients of those eight corners with faded fractional offsets and rescales the
 * sum to 0..1.
 */
using System;

namespace QuavaRa
{
    /// <summary>
    /// Smooth 3-D gradient (Perlin) noise mapped to 0..1.
    /// </summary>
    public static class Noise
    {
        private static readonly int[] _permutation = CreatePermutation();

        private static int[] CreatePermutation()
        {
            var random = new Random(0);
            var values = new int[256];
            for (int i = 0; i < 256; i++)
            {
                values[i] = i;
            }
            // Fisher–Yates shuffle: each i swaps with a random j in 0..i, so every value 0..255
            // still appears exactly once.
            for (int i = 255; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (values[i], values[j]) = (values[j], values[i]);
            }
            // Doubling the table lets lookups such as p[a + 1] or p[aa + 1] go up to index 511
            // without wrapping. For example, xi = 255 and yi = 255 give at most a = 510.
            var permutation = new int[512];
            for (int i = 0; i < 512; i++)
            {
                permutation[i] = values[i & 255];
            }
            return permutation;
        }

        public static double GetNoise(double x, double y, double z)
        {
            // The & 255 wraps the cell into the table, so the noise repeats every 256 units.
            // Negative floors wrap too: -1 & 255 is 255.
            int xi = (int)Math.Floor(x) & 255;
            int yi = (int)Math.Floor(y) & 255;
            int zi = (int)Math.Floor(z) & 255;
            // After this, x, y and z are fractions in 0..1 inside the cell, which are used both
            // for the fades and for the corner offsets.
            x -= Math.Floor(x);
            y -= Math.Floor(y);
            z -= Math.Floor(z);
            double u = Fade(x), v = Fade(y), w = Fade(z);
            int[] p = _permutation;
            int a = p[xi] + yi, aa = p[a] + zi, ab = p[a + 1] + zi;
            int b = p[xi + 1] + yi, ba = p[b] + zi, bb = p[b + 1] + zi;

            double value = Lerp(w,
                Lerp(v, Lerp(u, Grad(p[aa], x, y, z), Grad(p[ba], x - 1, y, z)),
                        Lerp(u, Grad(p[ab], x, y - 1, z), Grad(p[bb], x - 1, y - 1, z))),
                Lerp(v, Lerp(u, Grad(p[aa + 1], x, y, z - 1), Grad(p[ba + 1], x - 1, y, z - 1)),
                        Lerp(u, Grad(p[ab + 1], x, y - 1, z - 1), Grad(p[bb + 1], x - 1, y - 1, z - 1))));
            // Raw values lie roughly within -1..1 and (value + 1) / 2 maps them to 0..1, with the
            // clamp catching the edges. At any integer point every offset is zero, so the raw
            // value is 0 and the result is 0.5.
            return Math.Clamp((value + 1) / 2, 0, 1);
        }

        private static double Fade(double t)
        {
            // This is 6t⁵ − 15t⁴ + 10t³, which is 0 at t = 0 and 1 at t = 1, with flat first and
            // second derivatives at both ends, so cells join smoothly. t = 0.5 gives 0.5.
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        private static double Lerp(double t, double a, double b)
        {
            return a + t * (b - a);
        }

        private static double Grad(int hash, double x, double y, double z)
        {
            // The low four bits choose the gradient. For example, h = 5 gives u = x and v = z, and
            // since bit 1 is set and bit 2 is clear, the result is -x + z.
            int h = hash & 15;
            double u = h < 8 ? x : y;
            double v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
            return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
        }
    }
}
