/*
 * Types a script into a UI Text box one character at a time, with a sound per character, and
 * blinks a cursor while idle. WriteScript clears the box and starts ScriptWriter, which launches
 * one TextAnim per line and waits before starting the next. The shared typing flag pauses the
 * blink timer in Update, and ScriptWriter clears it after the last line. StopWriting halts every
 * running coroutine, blinks included.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextWriter : MonoBehaviour
{
    public bool blinker = true;
    private bool typing = false;
    public float blinkTime = 1f;
    public float loadTime = 1f;
    public float breakTime = 0.1f;
    private float timer = 0;

    public Text textBox;

    public AudioClip sound;
    public AudioClip nonCharSound;
    private AudioSource audio;

    private string words;

    // Use this for initialization
    void Start()
    {
        audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!typing)
        {
            // The timer counts idle time. Each time it reaches blinkTime, one Blink starts and the
            // timer resets, so a blinkTime of 1 gives one cursor flash per second.
            timer += Time.deltaTime;
            if (timer >= blinkTime)
            {
                StartCoroutine(Blink());
                timer = 0;
            }
        }
    }

    IEnumerator Blink()
    {
        audio.PlayOneShot(nonCharSound, 0.2f);
        string s = "▌";
        textBox.text += s;
        yield return new WaitForSeconds(blinkTime / 2);
        // Drops the last character only while it is still the cursor; WriteScript may have
        // cleared or retyped the text during the wait.
        if (textBox.text.EndsWith(s))
        {
            s = textBox.text;
            s = s.Substring(0, s.Length - 1);
            textBox.text = s;
        }
        StopCoroutine(Blink());
    }

    public void BlinkerSwitch(bool on)
    {
        typing = !on;
    }

    public void WriteScript(string[] script)
    {
        typing = true;
        textBox.text = string.Empty;
        StartCoroutine(ScriptWriter(script));
    }

    IEnumerator ScriptWriter(string[] script)
    {
        for (int t = 0; t < script.Length; t++)
        {
            // The wait covers typing plus a pause. For example, 20 characters at breakTime 0.1
            // with loadTime 1 gives 3 seconds, and on the last line the pause is dropped, leaving
            // 2.
            float timeFrame = script[t].Length * breakTime;
            timeFrame += loadTime;
            if (t == script.Length - 1)
            {
                timeFrame -= loadTime;
            }
            StartCoroutine(TextAnim(script[t]));
            yield return new WaitForSeconds(timeFrame);
        }
        typing = false;
    }

    IEnumerator TextAnim(string sComp)
    {
        int i = 0;
        // Typing starts from the text already shown, so lines build up, with a newline before
        // every line except the first after a clear.
        string s = textBox.text;
        if (s != string.Empty)
        {
            s += System.Environment.NewLine;
        }
        while (i < sComp.Length)
        {
            yield return new WaitForSeconds(breakTime);
            char c = sComp[i];
            s = s + sComp[i++];
            textBox.text = s;
            if (char.IsLetter(c))
            {
                audio.PlayOneShot(sound, 0.5f);
            }
            else
            {
                audio.PlayOneShot(nonCharSound, 0.5f);
            }
        }
        StopCoroutine(TextAnim(words));
    }

    public void StopWriting()
    {
        StopAllCoroutines();
    }
}
