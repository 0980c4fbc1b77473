/*
 * Holds one note event (key note, start time, length, BPM), set only by a constructor and read
 * through get-only properties; the empty constructor zeroes all four.
 */
using UnityEngine;

class SoundHelper
{
    private int keyNote;

    private float length, time, bPM;

    /// <summary>
    /// Note the argument order: time comes before length.
    /// </summary>
    public SoundHelper(int keyNote, float time, float length, float BPM)
    {
        this.keyNote = keyNote;
        this.time = time;
        this.length = length;
        this.bPM = BPM;
    }

    public SoundHelper()
    {
        this.keyNote = 0;
        this.time = 0.0f;
        this.length = 0.0f;
        this.bPM = 0.0f;
    }


    public float BPM
    {
        get
        {
            return bPM;
        }
    }

    public int KeyNote
    {
        get
        {
            return keyNote;
        }
    }

    public float Length
    {
        get
        {
            return length;
        }
    }

    public float Time
    {
        get
        {
            return time;
        }
    }
}
