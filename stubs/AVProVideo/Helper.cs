// Stand-in for AVPro Video 1.x: Helper.GetTimeString, a time as "mm:ss", "hh:mm:ss" past an hour, with ".fff" for milliseconds.
namespace RenderHeads.Media.AVProVideo
{
    public static class Helper
    {
        public static string GetTimeString(float totalSeconds, bool showMilliseconds = false)
        {
            if (totalSeconds < 0) totalSeconds = 0;
            int hours = (int)(totalSeconds / 3600f);
            int minutes = (int)(totalSeconds / 60f) % 60;
            int seconds = (int)totalSeconds % 60;
            string result = hours > 0
                ? string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds)
                : string.Format("{0:00}:{1:00}", minutes, seconds);
            if (showMilliseconds)
            {
                int milliseconds = (int)((totalSeconds - (int)totalSeconds) * 1000f);
                result += string.Format(".{0:000}", milliseconds);
            }
            return result;
        }
    }
}
