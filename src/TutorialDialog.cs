/*
 * Plays a scripted dialog in which each Speech's text is typed out letter by letter while its
 * voice clips play one after another. The player moves on with space or OnContinue. Startscene
 * shows the dialog and starts TypeDialog; after the last sentence is dismissed, the object hides
 * itself and runBtn.ignoreSpace is reset.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TutorialDialog : MonoBehaviour
{

    public Speech[] speech;
    public TextMeshProUGUI sentencelocation;
    public GameObject ContinueTxt;
    public AudioSource audioSource;
    public RunButton runBtn;

    bool next;

    [System.Serializable]
    public class Speech
    {
        public string text;
        public AudioClip[] clips;
    }

    public void Startscene()
    {
        gameObject.SetActive(true);
        runBtn.ignoreSpace = true;
        StartCoroutine(TypeDialog());
    }

    private void Update()
    {
        if (gameObject.activeSelf && Input.GetKeyDown("space"))
        {
            OnContinue();
        }
    }

    public void OnContinue()
    {
        next = true;
    }

    public IEnumerator TypeDialog()
    {
        foreach (Speech sentence in speech)
        {
            int voiceIdx = 0;
            next = false;
            ContinueTxt.SetActive(false);

            if (sentence.clips.Length > 0)
            {
                audioSource.clip = sentence.clips[voiceIdx++];
                audioSource.Play();
            }

            sentencelocation.text = string.Empty;
            foreach (char letter in sentence.text.ToCharArray())
            {
                sentencelocation.text += letter;
                if (sentence.clips.Length > 0 && !audioSource.isPlaying && voiceIdx < sentence.clips.Length)
                {
                    audioSource.clip = sentence.clips[voiceIdx++];
                    audioSource.Play();
                }
                // A continue press during typing skips the per-letter delay, so the rest of the
                // sentence appears within the same frame.
                if (!next)
                {
                    yield return new WaitForSeconds(.015f);
                }
                
            }

            
            // Cleared again so the press that finished the typing does not also dismiss the
            // sentence.
            next = false;
            ContinueTxt.SetActive(true);

            // After the text is complete, remaining clips keep queuing every 0.1 s until they run
            // out or the player continues.
            while (voiceIdx < sentence.clips.Length)
            {
                if (!audioSource.isPlaying)
                {
                    audioSource.clip = sentence.clips[voiceIdx++];
                    audioSource.Play();
                }
                if (next)
                {
                    break;
                }
                yield return new WaitForSeconds(.1f);
            }

            yield return new WaitUntil(()=> next);
        }
        gameObject.SetActive(false);
        runBtn.ignoreSpace = false;
        audioSource.Stop();
    }

}
