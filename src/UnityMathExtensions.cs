/*
 * Extension methods for Unity vectors and arrays: an in-place array shuffle and swizzles that
 * rearrange, repeat or pad vector components. The fixed-name swizzles build their result directly,
 * while Swizzle2, Swizzle3 and Swizzle4 copy the source components into a float array, pass it
 * with a format string (or the string stored for a CommonSwizzles value) to the private Swizzle,
 * and read the first two, three or four results into the output vector.
 */
using UnityEngine;

public static class UnityMathExtensions 
{
    /// <summary>
    /// Fisher-Yates shuffle from the last slot down: each slot i swaps with a random index in 0..i,
    /// so an element may stay where it is.
    /// </summary>
    public static void Shuffle<T>(this T[] array) where T : System.IComparable<T>
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            // Random.Range with integer arguments excludes the maximum, so i + 1 lets i itself be
            // picked.
            int rnd = UnityEngine.Random.Range(0, i + 1);
            T tmp = array[rnd];
            array[rnd] = array[i];
            array[i] = tmp;
        }
    }

    /// <summary>
    /// Drops y and returns the X and Z components as a 2D vector, e.g. (1, 2, 3) becomes (1, 3).
    /// </summary>
    public static Vector2 SwizzleXZ(this Vector3 input)
    {
        return new Vector2(input.x, input.z);
    }

    public static Vector2 SwizzleXZ(this Vector4 input)
    {
        return new Vector2(input.x, input.z);
    }

    public static Vector2 SwizzleXY(this Vector3 input)
    {
        return new Vector2(input.x, input.y);
    }

    public static Vector2 SwizzleXY(this Vector4 input)
    {
        return new Vector2(input.x, input.y);
    }

    /// <summary>
    /// Takes the last two components, e.g. (1, 2, 3, 4) becomes (3, 4).
    /// </summary>
    public static Vector2 SwizzleZW(this Vector4 input)
    {
        return new Vector2(input.z, input.w);
    }

    /// <summary>
    /// Places x and y into the X and Z slots with Y set to zero, e.g. (3, 5) becomes (3, 0, 5).
    /// </summary>
    public static Vector3 SwizzleXoY(this Vector2 input)
    {
        return new Vector3(input.x, 0, input.y);
    }

    public static Vector3 SwizzleXoY(this Vector2 input, float height)
    {
        return new Vector3(input.x, height, input.y);
    }

    /// <summary>
    /// Keeps x and y and sets Z to zero, e.g. (3, 5) becomes (3, 5, 0).
    /// </summary>
    public static Vector3 SwizzleXYo(this Vector2 input)
    {
        return new Vector3(input.x, input.y, 0);
    }

    public static Vector3 SwizzleXYo(this Vector2 input, float z)
    {
        return new Vector3(input.x, input.y, z);
    }

    /// <summary>
    /// Repeats each of the first two components, e.g. (1, 2, 3) becomes (1, 1, 2, 2); z is dropped.
    /// </summary>
    public static Vector4 SwizzleXXYY(this Vector2 input)
    {
        return new Vector4(input.x, input.x, input.y, input.y);
    }

    public static Vector4 SwizzleXXYY(this Vector3 input)
    {
        return new Vector4(input.x, input.x, input.y, input.y);
    }

    public static Vector4 SwizzleXXYY(this Vector4 input)
    {
        return new Vector4(input.x, input.x, input.y, input.y);
    }

    public static Vector4 SwizzleZZWW(this Vector4 input)
    {
        return new Vector4(input.z, input.z, input.w, input.w);
    }

    public enum CommonSwizzles
    {
        xz,
        xxyy,
        zzww,
        xy,
        zw
    }

    /// <summary>
    /// Indexed by the integer value of CommonSwizzles, so its entries must stay in the same order
    /// as the enum members.
    /// </summary>
    private static readonly string[] _commonSwizzles = { "xz", "xxyy", "zzww", "xy", "zw" };

    /// <summary>
    /// The result takes the first two letters of the translated string, e.g. zw on (1, 2) yields
    /// (0, 0) because z and w do not exist in a two-component input.
    /// </summary>
    public static Vector2 Swizzle2(this Vector2 input, CommonSwizzles swizzle)
    {
        float[] res = Swizzle(new float[] { input.x, input.y }, TranslateCommonSwizzle(swizzle));
        return new Vector2(res[0], res[1]);
    }

    public static Vector2 Swizzle2(this Vector3 input, CommonSwizzles swizzle)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z }, TranslateCommonSwizzle(swizzle));
        return new Vector2(res[0], res[1]);
    }

    public static Vector2 Swizzle2(this Vector4 input, CommonSwizzles swizzle)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z, input.w }, TranslateCommonSwizzle(swizzle));
        return new Vector2(res[0], res[1]);
    }

    public static Vector3 Swizzle3(this Vector2 input, CommonSwizzles swizzle)
    {
        float[] res = Swizzle(new float[] { input.x, input.y }, TranslateCommonSwizzle(swizzle));
        return new Vector3(res[0], res[1], res[2]);
    }

    public static Vector3 Swizzle3(this Vector3 input, CommonSwizzles swizzle)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z }, TranslateCommonSwizzle(swizzle));
        return new Vector3(res[0], res[1], res[2]);
    }

    public static Vector3 Swizzle3(this Vector4 input, CommonSwizzles swizzle)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z, input.w }, TranslateCommonSwizzle(swizzle));
        return new Vector3(res[0], res[1], res[2]);
    }

    public static Vector4 Swizzle4(this Vector2 input, CommonSwizzles swizzle)
    {
        float[] res = Swizzle(new float[] { input.x, input.y }, TranslateCommonSwizzle(swizzle));
        return new Vector4(res[0], res[1], res[2], res[3]);
    }

    public static Vector4 Swizzle4(this Vector3 input, CommonSwizzles swizzle)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z }, TranslateCommonSwizzle(swizzle));
        return new Vector4(res[0], res[1], res[2], res[3]);
    }

    public static Vector4 Swizzle4(this Vector4 input, CommonSwizzles swizzle)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z, input.w }, TranslateCommonSwizzle(swizzle));
        return new Vector4(res[0], res[1], res[2], res[3]);
    }

    /// <summary>
    /// The format letters pick source components by position, e.g. (4, 7).Swizzle2("yx") gives (7,
    /// 4).
    /// </summary>
    public static Vector2 Swizzle2(this Vector2 input, string format)
    {
        float[] res = Swizzle(new float[] { input.x, input.y }, format);
        return new Vector2(res[0], res[1]);
    }

    public static Vector2 Swizzle2(this Vector3 input, string format)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z }, format);
        return new Vector2(res[0], res[1]);
    }

    public static Vector2 Swizzle2(this Vector4 input, string format)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z, input.w }, format);
        return new Vector2(res[0], res[1]);
    }

    public static Vector3 Swizzle3(this Vector2 input, string format)
    {
        float[] res = Swizzle(new float[] { input.x, input.y }, format);
        return new Vector3(res[0], res[1], res[2]);
    }

    public static Vector3 Swizzle3(this Vector3 input, string format)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z }, format);
        return new Vector3(res[0], res[1], res[2]);
    }

    public static Vector3 Swizzle3(this Vector4 input, string format)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z, input.w }, format);
        return new Vector3(res[0], res[1], res[2]);
    }

    public static Vector4 Swizzle4(this Vector2 input, string format)
    {
        float[] res = Swizzle(new float[] { input.x, input.y }, format);
        return new Vector4(res[0], res[1], res[2], res[3]);
    }

    public static Vector4 Swizzle4(this Vector3 input, string format)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z }, format);
        return new Vector4(res[0], res[1], res[2], res[3]);
    }

    public static Vector4 Swizzle4(this Vector4 input, string format)
    {
        float[] res = Swizzle(new float[] { input.x, input.y, input.z, input.w }, format);
        return new Vector4(res[0], res[1], res[2], res[3]);
    }

    /// <summary>
    /// Returns an array with one value per format character, so a two-letter format gives two
    /// values. A letter naming a component beyond the input's length, and any character other than
    /// x, y, z or w, leaves that slot at 0. Example: input {1, 2, 3} with "zxw" gives {3, 1, 0}.
    /// </summary>
    private static float[] Swizzle(float[] input, string format)
    {
        int len = format.Length;
        float[] res = new float[len];

        // Lowercasing lets upper-case formats such as "XZ" select the same components as "xz".
        format = format.ToLower();

        for (int i = 0; i < len; i++)
        {
            switch (format[i])
            {
                case 'x': if (input.Length > 0) res[i] = input[0];
                    break;
                case 'y': if (input.Length > 1) res[i] = input[1];
                    break;
                case 'z': if (input.Length > 2) res[i] = input[2];
                    break;
                case 'w': if (input.Length > 3) res[i] = input[3];
                    break;
            }
        }

        return res;
    }

    private static string TranslateCommonSwizzle(CommonSwizzles swizzle)
    {
        return _commonSwizzles[(int)swizzle];
    }
}
