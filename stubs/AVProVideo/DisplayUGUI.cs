// Stand-in for AVPro Video 1.x: DisplayUGUI, the uGUI graphic that shows the video (headless: it keeps its scale mode).
using UnityEngine;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public class DisplayUGUI : Graphic
    {
        public ScaleMode _scaleMode = ScaleMode.ScaleToFit;
    }
}
