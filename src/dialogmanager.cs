/*
 * Plays a scripted dialog line by line. For each line it shows the speaker's name, types the
 * sentence letter by letter with its sound, and finally shows the continue button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class dialogmanager : MonoBehaviour
{
    public GameObject ButtonContinue;
    public string[] sentences;
    public string[] names;
    public GameObject[] namedisplay;
    public TextMeshProUGUI[] sentencelocations;
    public TextMeshProUGUI[] namelocations;
    public AudioClip[] soundbites;
    public AudioSource aud;
    public bool runOnStart = true;
    
    public void Start(){
        if (runOnStart) {
        Startscene();
        }
    }

    public void Startscene(){
        // A coroutine cannot start on an inactive GameObject, so the object is activated first.
        this.gameObject.SetActive(true);
        StartCoroutine(TypeDialog());
    }

    
    IEnumerator TypeDialog(){



        // names sets the number of lines; sentences, namedisplay, both text arrays and soundbites
        // need at least as many entries.
        for (int i = 0;i<(names.Length);i++){
            namelocations[i].text = names[i];
            namedisplay[i].SetActive(true);
            yield return new WaitForSeconds(0.5f);
            sentencelocations[i].text = string.Empty;
            aud.clip = soundbites[i];
            aud.Play();
            foreach (char letter in sentences[i].ToCharArray()){
                sentencelocations[i].text += letter;
                // Example: a 20-letter sentence takes 1 s to type plus 1 s of pauses, and longer
                // if its sound runs on.
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForSeconds(0.5f);
            // Polls every 0.2 s until the clip ends before moving on to the next line.
            while (aud.isPlaying) {
                yield return new WaitForSeconds(0.2f);
            }

        }
        ButtonContinue.SetActive(true);
    }
}
