/*
 * Runs a scrolling scene. It waits 2 seconds, then moves this object down 0.03 units per step for
 * duration seconds. After durUntilfadestart it also darkens a black cover and lowers the music. It
 * then loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class crawl : MonoBehaviour
{
    public float duration;
    public float durUntilfadestart;
    public Image cover;
    private float progress = 0;
    public AudioSource aud;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(crawling());
    }

    IEnumerator crawling()
    {
        yield return new WaitForSeconds(2);
        float starttime = Time.time;
        while (Time.time < (starttime + duration))
        {
            // Each step waits at least 0.01 s, and never less than one frame, so the scroll speed
            // depends on frame rate.
            yield return new WaitForSeconds(0.01f);
            this.transform.position -= new Vector3(0, 0.03f, 0);
            if (Time.time > (starttime + durUntilfadestart))
            {
                Color c = new Color(0, 0, 0, progress);
                cover.color = c;
                aud.volume = 1 - progress;
                if(progress < 1)
                {
                    // progress rises 0.01 per step, so the cover reaches full opacity and the
                    // music reaches silence after about 100 steps.
                    progress += 0.01f;
                }
            }
        }
        SceneManager.LoadScene(0);
    } 
}
