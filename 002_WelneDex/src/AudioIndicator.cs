/*
 * Plays one of three fixed sounds, chosen by an enum, through the inherited SoundPlayer. playSound
 * assigns the matching stream from Sounds, loads it, plays it either blocking or in the
 * background, then closes and detaches the stream. Any failure comes back wrapped in a new
 * Exception that keeps the original as its inner exception.
 */
using System;

namespace WelneDex
{
    public class AudioIndicator : System.Media.SoundPlayer
    {
        public enum SOUNDS
        {
            ERROR,
            INVALID,
            OK
        }

        public void playSound(SOUNDS sound)
        {
            // Defaults to asynchronous playback, so the caller returns without waiting for the
            // sound.
            playSound(sound, false);
        }

        public void playSound(SOUNDS sound, bool sync)
        {
            switch (sound)
            {
                case SOUNDS.INVALID:
                    this.Stream = Sounds.Invalid;
                    break;
                case SOUNDS.ERROR:
                    this.Stream = Sounds.Error1;
                    break;
                case SOUNDS.OK:
                    this.Stream = Sounds.OKBeep1;
                    break;
            }
            try
            {
                Load();
                if (sync)
                {
                    PlaySync();
                }
                else
                {
                    Play();
                }
                // The stream was read by Load above, so closing it here does not stop the
                // asynchronous sound.
                Stream.Close();
                this.Stream = null;
            }
            catch (Exception exc)
            {
                throw new Exception("Ne mogu da reprodukujem zvuk.", exc);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
