// Wwise event ids: each is the 32-bit FNV-1 hash of the event's lower-case name.

namespace AK
{
    /// <summary>
    /// These are static fields that are not readonly. The AkSoundEngine stub turns an id back into
    /// an event name by scanning these fields through reflection and taking the first match, so the
    /// values must stay distinct.
    /// </summary>
    public class EVENTS
    {
        public static uint PLAY_BACKGROUNDNOISE = 3421402952U;
        public static uint PLAY_ENDMENU = 3723984748U;
        public static uint PLAY_OCEAN_NOISE = 2098692607U;
        public static uint PLAY_SEAGULLSHOO = 1878007296U;
        public static uint PLAY_STORYBOARDNOISES = 3695024038U;
        public static uint PLAY_TURTLECRAWL = 220007373U;
        public static uint PLAY_TURTLEHATCH = 1094100622U;
        public static uint PLAY_TURTLEPICKUP = 3148644504U;
        public static uint STOP_BACKGROUNDNOISE = 2017944058U;
        public static uint STOP_TURTLECRAWL = 3395168375U;
        public static uint STOP_TURTLEPICKUP = 429343322U;
    }
}
