/// <summary>
/// Selects an easing curve: Linear is zero, then each family from Quadratic to Bounce takes three
/// consecutive values in In, Out, InOut order, so Cubic is 4, 5 and 6.
/// </summary>
public enum EasingFunctionType
{
	Linear = 0,
	QuadraticIn = 1,
	QuadraticOut = 2,
	QuadraticInOut = 3,
	CubicIn = 4,
	CubicOut = 5,
	CubicInOut = 6,
	QuarticIn = 7,
	QuarticOut = 8,
	QuarticInOut = 9,
	QuinticIn = 10,
	QuinticOut = 11,
	QuinticInOut = 12,
	SinusoidalIn = 13,
	SinusoidalOut = 14,
	SinusoidalInOut = 15,
	ExponentialIn = 16,
	ExponentialOut = 17,
	ExponentialInOut = 18,
	CircularIn = 19,
	CircularOut = 20,
	CircularInOut = 21,
	ElasticIn = 22,
	ElasticOut = 23,
	ElasticInOut = 24,
	BackIn = 25,
	BackOut = 26,
	BackInOut = 27,
	BounceIn = 28,
	BounceOut = 29,
	BounceInOut = 30
}
