/*
 * Drives sound as State.sound: a music check trigger, a music mute flag starting false, and string
 * Props for play, fade, break and stop.
 */
namespace nState
{
    public partial class State
    {
        public class Sound : MODULE
        {
            public PropTrig checkMusic = e;

            public Prop<bool> muteMusic = false;

            public Prop<string> play = e;
            public Prop<string> playFade = e;
            public Prop<string> playBreak = e;
            public Prop<string> stop = e;

        }
    }
}
