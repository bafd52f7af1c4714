// Stand-in for the GoKitLite tween library's easing functions (namespace GoKitLiteEasing), only the
// ones the scripts name. Each maps the progress 0..1 to the eased progress.
namespace GoKitLiteEasing
{
    public static class Quadratic
    {
        public static float EaseOut(float t)
        {
            return t * (2f - t);
        }

        public static float EaseInOut(float t)
        {
            return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
        }
    }

    public static class Quintic
    {
        public static float EaseIn(float t)
        {
            return t * t * t * t * t;
        }

        public static float EaseOut(float t)
        {
            return 1f - EaseIn(1f - t);
        }
    }

    public static class Back
    {
        private const float overshoot = 1.70158f * 1.525f;

        public static float EaseInOut(float t)
        {
            if (t < 0.5f)
            {
                float u = 2f * t;
                return u * u * ((overshoot + 1f) * u - overshoot) / 2f;
            }
            float v = 2f * t - 2f;
            return (v * v * ((overshoot + 1f) * v + overshoot) + 2f) / 2f;
        }
    }

    public static class Bounce
    {
        public static float EaseIn(float t)
        {
            return 1f - EaseOut(1f - t);
        }

        public static float EaseOut(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
