using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HSController : MonoBehaviour {
	private static string secretKey = "YOUR_SECRET_KEY";

	public static string addScoreURL = "https://scores.example/ld41/addscore.php?"; 
	public static string highscoreURL = "https://scores.example/ld41/display.php?";
	public static string gameVersion = "0";
	
	// Create an md5 sum string of string strToEncrypt
	public static string Md5Sum(string strToEncrypt)
	{
		MD5 md5 = System.Security.Cryptography.MD5.Create();
		byte[] bytes = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(strToEncrypt));

		StringBuilder sb = new System.Text.StringBuilder();
		foreach (byte b in bytes)
		{
			// "x2" writes each byte as two lowercase hex digits, so the 16-byte MD5 hash always
			// becomes a 32-character string.
			sb.Append(b.ToString("x2"));
		}

		return sb.ToString();
	}
	
	
	// Posts the current users score
	public static IEnumerator PostScores(string level, string user, int score, int turns, string replay) {
		// The hashed string joins the query fields in query order with "_" and puts secretKey
		// last. Changing any field, the order or the separator gives a different hash.
		string hash = Md5Sum(gameVersion + "_" + user + "_" + level + "_" + score + "_" + turns + "_" + replay + "_" + secretKey);
		
		// user and level are URL-escaped here but hashed unescaped above. replay goes into both as
		// it stands.
		string post_url = addScoreURL + "gv=" + gameVersion + "&u=" + WWW.EscapeURL(user) + "&l=" + WWW.EscapeURL(level) + "&s=" + score + "&t=" + turns + "&r=" + replay + "&hash=" + hash;
		
		Debug.Log(post_url);
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		
		// A failed post is only logged and never retried.
		if (hs_post.error != null) {
			print("There was an error posting the high score: " + hs_post.error);
		}
	}
	
	// Get the scores from the server
	public static IEnumerator GetScores(string level, TextMeshProUGUI textField) {
		string post_url = highscoreURL + "gv=" + gameVersion + "&l=" + WWW.EscapeURL(level);
		
		textField.text = "Loading Scores...";
		Debug.Log(post_url);
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_get = new WWW(post_url);
		yield return hs_get; // Wait until the download is done
        
		// On error the text field keeps showing "Loading Scores...".
		if (hs_get.error != null) {
			print("There was an error getting the high score: " + hs_get.error);
		} else {
			string dataString = hs_get.text;
			// Each response line is one row of tab-separated fields. Rows with fewer than three
			// fields, such as a trailing empty line, are skipped, and fields after the third are
			// dropped.
			string[] data = dataString.Split('\n');
			string output = "User\tScore\tTurns\n";
			foreach (string dataline in data)
            {
                string[] lineData = dataline.Split('\t');
                if (lineData.Length < 3)
                {
                    continue;
                }
                output += lineData[0] + '\t';
                output += lineData[1] + '\t';
                output += lineData[2] + '\n';
            }
            textField.text = output;
		}
	}
}
