/*
 * Maps each easing type to a static curve that takes progress k and returns an eased value for
 * animation interpolation. Every curve clamps its input: it returns 0 for k at or below 0, returns
 * 1 at or above 1, and evaluates its formula only strictly inside that range. Most InOut variants
 * double k, apply the In shape on the first half and a shifted Out shape on the second, and scale
 * both by 0.5 so the halves meet at 0.5. Callers pick a curve through GetFunction and may invoke
 * the returned delegate any number of times.
 */
using UnityEngine;

/// <summary>
/// Provides different easing functions to use in animation interpolation.
/// </summary>
public class EasingFunction {
  /// <summary>
  /// Signature shared by all curves below; the delegates returned by GetFunction point at these
  /// static methods.
  /// </summary>
  public delegate float Function(float v);

  /// <summary>
  /// Returns desired function.
  /// </summary>
  public static Function GetFunction(EasingFunctionType type) {
    switch (type) {
      case EasingFunctionType.Linear:
        return Linear;
      case EasingFunctionType.QuadraticIn:
        return Quadratic.In;
      case EasingFunctionType.QuadraticOut:
        return Quadratic.Out;
      case EasingFunctionType.QuadraticInOut:
        return Quadratic.InOut;
      case EasingFunctionType.CubicIn:
        return Cubic.In;
      case EasingFunctionType.CubicOut:
        return Cubic.Out;
      case EasingFunctionType.CubicInOut:
        return Cubic.InOut;
      case EasingFunctionType.QuarticIn:
        return Quartic.In;
      case EasingFunctionType.QuarticOut:
        return Quartic.Out;
      case EasingFunctionType.QuarticInOut:
        return Quartic.InOut;
      case EasingFunctionType.QuinticIn:
        return Quintic.In;
      case EasingFunctionType.QuinticOut:
        return Quintic.Out;
      case EasingFunctionType.QuinticInOut:
        return Quintic.InOut;
      case EasingFunctionType.SinusoidalIn:
        return Sinusoidal.In;
      case EasingFunctionType.SinusoidalOut:
        return Sinusoidal.Out;
      case EasingFunctionType.SinusoidalInOut:
        return Sinusoidal.InOut;
      case EasingFunctionType.ExponentialIn:
        return Exponential.In;
      case EasingFunctionType.ExponentialOut:
        return Exponential.Out;
      case EasingFunctionType.ExponentialInOut:
        return Exponential.InOut;
      case EasingFunctionType.CircularIn:
        return Circular.In;
      case EasingFunctionType.CircularOut:
        return Circular.Out;
      case EasingFunctionType.CircularInOut:
        return Circular.InOut;
      case EasingFunctionType.ElasticIn:
        return Elastic.In;
      case EasingFunctionType.ElasticOut:
        return Elastic.Out;
      case EasingFunctionType.ElasticInOut:
        return Elastic.InOut;
      case EasingFunctionType.BackIn:
        return Back.In;
      case EasingFunctionType.BackOut:
        return Back.Out;
      case EasingFunctionType.BackInOut:
        return Back.InOut;
      case EasingFunctionType.BounceIn:
        return Bounce.In;
      case EasingFunctionType.BounceOut:
        return Bounce.Out;
      case EasingFunctionType.BounceInOut:
        return Bounce.InOut;
    }
    // Any value not matched above, such as an integer cast to the enum, falls back to linear
    // easing instead of null.
    return Linear;
  }

  /// <summary>
  /// Clamps k into [0, 1] and otherwise returns it unchanged. The double literals only widen k for
  /// the comparison and do not change the result.
  /// </summary>
  public static float Linear(float k) {
    if (k <= 0.0D) return 0.0f;
    if (k >= 1.0D) return 1f;
    return k;
  }

  public class Quadratic {
    public static float In(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      return (float) ((double) k * k);
    }

    public static float Out(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      return (float) (k * (2.0 - k));
    }

    public static float InOut(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      // k is doubled in place so the first half maps onto [0, 1). For example, k = 0.25 becomes
      // 0.5 and gives 0.5 * 0.25 = 0.125.
      if ((k *= 2f) < 1.0D) return (float) ( 0.5 * k * k);
      // The prefix decrement runs before k - 2.0 is read, so both factors see the decremented
      // value. For example, k = 0.75 becomes 1.5 and then 0.5, giving -0.5 * (0.5 * -1.5 - 1) =
      // 0.875.
      return (float) (-0.5 * (--k * (k - 2.0) - 1.0));
    }
  }

  public class Cubic {
    public static float In(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      return (float) ((double) k * k * k);
    }

    public static float Out(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      // Shifting to k - 1 makes the cube negative, and it rises to 0 at the end. For example, k =
      // 0.5 gives 1 + (-0.125) = 0.875.
      return 1f + (float) ((double) --k * k * k);
    }

    public static float InOut(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      if ((k  *= 2f) < 1.0D) return (float) (0.5 * k * k * k);
      // The doubled k is shifted by -2 into [-1, 0), so at the midpoint 0.5 * (-1 + 2) = 0.5,
      // which matches the first half.
      return  (float) (0.5 * ((double) (k -= 2f) * k * k + 2.0));
    }
  }

  public class Quartic {
    public static float In(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      return (float) ((double) k * k * k * k);
    }

    public static float Out(float k) {
      if (k <= 0.0D)
        return 0.0f;
      if (k >= 1.0D)
        return 1f;
      // An even power of k - 1 is never negative, which is why it is subtracted from 1 here rather
      // than added as in the odd-power Out curves.
      return (float) (1.0 - (double) --k * k * k * k);
    }

    public static float InOut(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      if ((k *= 2f) < 1.0D) return (float) (0.5 * k * k * k * k);
      // -0.5 * (x - 2) equals 0.5 * (2 - x). For example, k = 0.75 doubles to 1.5 and shifts to
      // -0.5; its fourth power is 0.0625, giving 0.96875.
      return (float) (-0.5 * ((double) (k -= 2f) * k * k * k - 2.0));
    }
  }

  public class Quintic {
    public static float In(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      return (float) ((double) k * k * k * k * k);
    }

    public static float Out(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      return 1f + (float) ((double) --k * k * k * k * k);
    }

    public static float InOut(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      if ((k *= 2f) < 1.0D) return (float) (0.5 * k * k * k * k * k);
      return (float) (0.5 * ((double) (k -= 2f) * k * k * k * k + 2.0));
    }
  }

  public class Sinusoidal {
    public static float In(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      // The argument runs from 0 to pi/2 across the range.
      return 1f - Mathf.Cos(k * Mathf.PI / 2f);
    }

    public static float Out(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      return Mathf.Sin(k * Mathf.PI / 2f);
    }

    public static float InOut(float k) {
      if (k <= 0.0D) return 0.0f;
      if (k >= 1.0D) return 1f;
      // Spans one half-period of cosine over the whole range instead of doubling k. For example, k
      // = 0.5 gives 0.5 * (1 - cos(pi/2)) = 0.5.
      return (float) (0.5 * (1.0 - Mathf.Cos(Mathf.PI * k)));
    }
  }

  public class Exponential {
    public static float In(float k) {
      if (k <= 0.0f) return 0.0f;
      if (k >= 1.0f) return 1f;
      if (k == 0.0f) return 0.0f;
      // 1024 to the power k - 1 equals 2 to the power 10(k - 1), so just above 0 the value is
      // about 1/1024; the clamp above then drops it to exactly 0.
      return Mathf.Pow(1024f, k - 1f);
    }

    public static float Out(float k) {
      if (k <= 0.0f) return 0.0f;
      if (k >= 1.0f) return 1f;
      if (k == 1.0f) return 1f;
      // Mirrors the In curve: close to k = 1 it reaches about 1 - 1/1024 before the clamp returns
      // exactly 1.
      return (float) (1.0 - Mathf.Pow(2f, -10f * k));
    }

    public static float InOut(float k) {
      if (k <= 0.0f) return 0.0f;
      if (k >= 1.0f) return 1f;
      // The halves meet at 0.5: the first branch approaches 0.5 * 1024^0 as the doubled k nears 1,
      // and the second gives 0.5 * (-1 + 2) at exactly 1.
      if ((k *= 2f) < 1.0)
        return 0.5f * Mathf.Pow(1024f, k - 1f);
      return (float) (0.5 * ( -Mathf.Pow(2f, -10f * (k - 1f)) + 2.0));
    }
  }

  public class Circular {
    public static float In(float k) {
      if (k <= 0.0f) return 0.0f;
      if (k >= 1.0f) return 1f;
      // Follows a quarter circle. For example, k = 0.6 gives 1 - sqrt(1 - 0.36) = 1 - 0.8 = 0.2.
      return (float) (1.0 - Mathf.Sqrt(1f - k * k));
    }

    public static float Out(float k) {
      if (k <= 0.0f) return 0.0f;
      if (k >= 1.0f) return 1f;
      // k is decremented before squaring, so the square uses k - 1. For example, k = 0.2 gives
      // sqrt(1 - 0.64) = 0.6.
      return Mathf.Sqrt(1f - --k * k);
    }

    public static float InOut(float k) {
      if (k <= 0.0f) return 0.0f;
      if (k >= 1.0f) return 1f;
      if ((k *= 2f) < 1.0) return (float) (-0.5 * ( Mathf.Sqrt(1f - k * k) - 1.0));
      // The doubled k is shifted by -2 into [-1, 0), so sqrt(1 - k*k) climbs from 0 to 1 and the
      // result climbs from 0.5 to 1.
      return (float) (0.5 * (Mathf.Sqrt(1f - (k -= 2f) * k) + 1.0));
    }
  }

  public class Elastic {
    public static float In(float k) {
      if (k <= 0.0) return 0.0f;
      if (k >= 1.0) return 1f;
      // 6.28318548 is 2 pi as a float, so the sine repeats every 0.4 of k. After the decrement,
      // the growing envelope 2^(10(k - 1)) reaches 1 only at the end. There sin(-pi/2) = -1, so
      // the negated product approaches 1.
      return (float) (-(double) Mathf.Pow(2f, 10f * --k) *
                      Mathf.Sin((k - 0.1f) * 6.28318548f / 0.4f));
    }

    public static float Out(float k) {
      if (k <= 0.0) return 0.0f;
      if (k >= 1.0) return 1f;
      // At k = 0.1 the sine is zero and the result is exactly 1. The decaying envelope 2^(-10k)
      // then shrinks the oscillation around 1, and near k = 0 the result approaches 1 * -1 + 1 =
      // 0.
      return (float) ((double) Mathf.Pow(2f, -10f * k) * Mathf.Sin((k - 0.1f) * 6.28318548f / 0.4f) + 1.0);
    }

    public static float InOut(float k) {
      if (k <= 0.0) return 0.0f;
      if (k >= 1.0) return 1f;
      // In the first half the doubled k is decremented into [-1, 0) for a growing envelope. In the
      // second half it is decremented into [0, 1) for a decaying one, with both halves scaled by
      // 0.5 and the second lifted by 1.
      if ((k *= 2f) < 1.0)
        return (float) (-0.5 * Mathf.Pow(2f, 10f * --k) *
                        Mathf.Sin((k - 0.1f) * 6.28318548f / 0.4f));
      return (float) ((double) Mathf.Pow(2f, -10f * --k) *
                      Mathf.Sin((k - 0.1f) * 6.28318548f / 0.4f) * 0.5 + 1.0);
    }
  }

  public class Back {
    /// <summary>
    /// Larger values make In dip further below 0 before rising. In returns to 0 where (s + 1) * k
    /// equals s, that is at k = s / (s + 1).
    /// </summary>
    private static float s = 1.70158f;
    /// <summary>
    /// Used only by InOut; its value is close to s times 1.525.
    /// </summary>
    private static float s2 = 2.5949094f;

    public static float In(float k) {
      if (k <= 0.0) return 0.0f;
      if (k >= 1.0) return 1f;
      return (float) ((double) k * k * ((s + 1.0) * k - s));
    }

    public static float Out(float k) {
      if (k <= 0.0) return 0.0f;
      if (k >= 1.0) return 1f;
      // Mirrors In using k - 1, so the curve overshoots above 1 before settling. For example, k =
      // 0.8 gives 1 + 0.04 * (2.70158 * -0.2 + 1.70158), about 1.0464.
      return (float) ((double) --k * k * ((s + 1.0) * k + s) + 1.0);
    }

    public static float InOut(float k) {
      if (k <= 0.0) return 0.0f;
      if (k >= 1.0) return 1f;
      if ((k *= 2f) < 1.0) return (float) (0.5 * ((double) k * k * ((s2 + 1.0) * k - s2)));
      return (float) (0.5 * ((double) (k -= 2f) * k * ((s2 + 1.0) * k + s2) + 2.0));
    }
  }

  public class Bounce {
    public static float In(float k) {
      if (k <= 0f) return 0.0f;
      if (k >= 1f) return 1f;
      // Reflects Out in both axes, so In(k) = 1 - Out(1 - k) and the bounces happen at the start.
      return 1f - Out(1f - k);
    }

    public static float Out(float k) {
      if (k <= 0.0) return 0.0f;
      if (k >= 1.0) return 1f;
      // 7.5625 is 121/16, so this parabola reaches exactly 1 at k = 4/11. The later branches are
      // narrower parabolas centred at 6/11, 9/11 and 21/22, with minimums 3/4, 15/16 and 63/64.
      if (k < 4.0 / 11.0) return (float) (7.5625 * k * k);
      if (k < 8.0 / 11.0)
        return (float) (7.5625 * (k -= 6f / 11f) * k + 3.0 / 4.0);
      if (k < 10.0 / 11.0)
        return (float) (7.5625 * (k -= 9f / 11f) * k + 15.0 / 16.0);
      return (float) (7.5625 * (k -= 21f / 22f) * k + 63.0 / 64.0);
    }

    public static float InOut(float k) {
      if (k <= 0f) return 0.0f;
      if (k >= 1f) return 1f;
      // Each half runs the full In or Out curve on doubled progress and scales it into half the
      // output range, so k = 0.5 lands exactly on 0.5.
      if (k < 0.5f) return In(k * 2f) * 0.5f;
      return (Out(k * 2f - 1f) * 0.5f) + 0.5f;
    }
  }
}
