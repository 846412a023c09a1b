/*
 * Scores a learner's spoken sentence word by word against an expected sentence. Speech comes
 * either from a web speech detection plugin, when HomeManager's mIsWin7_Build flag is set, or from
 * Unity's Windows DictationRecognizer. SetCorrectString must run first: it normalizes the sentence
 * and resets every word's score to 0. Text from every recognizer path goes through
 * CalculatePointOnReceiveText, which raises each word's score by exact match, an alternatives
 * table on APIRequest, or letter overlap. When all words reach 100, listening stops and the
 * registered callback gets the average and the per-word map; final results from dictation and
 * OnReceiveFinalResults deliver regardless.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using KKSpeech;
using UnityEngine;
using UnityEngine.Windows.Speech;
using UnityWebGLSpeechDetection;

namespace StoryGame {
	public class LorrorixSmartTeacherCtrl : MonoBehaviour {
		/// <summary>
		/// Holds at most one callback, because RegisterReceiveResult clears the list before adding;
		/// each delivery calls it with the averaged score and the per-word map.
		/// </summary>
		private List<DelegateResult> mListResultListioner = new List<DelegateResult> ();

		/// <summary>
		/// Gets one false entry per expected word, repeated words included, each time
		/// SetCorrectString runs.
		/// </summary>
		private List<bool> mDetailScore = new List<bool> ();

		/// <summary>
		/// Maps each distinct lowercase expected word to its best score so far, from 0 to 100. A
		/// word repeated in the sentence has a single entry, so averages count it once.
		/// </summary>
		private Dictionary<string, int> mListWordScore = new Dictionary<string, int> ();

		private bool isSupportDevice = true;

		private string mFinalResult;

		private string mCorrectString;

		private List<string> mListCorrectWord = new List<string> ();

		private CustomSpeechRecognizer customSpeechRecognizer;

		/// <summary>
		/// Gates HandleDetectionResult on the mIsWin7_Build path; results that arrive while it is
		/// false are ignored.
		/// </summary>
		private bool mStartListioning;

		protected DictationRecognizer dictationRecognizer;
        private ISpeechDetectionPlugin _mSpeechDetectionPlugin;
		public delegate void DelegateResult (int totalScore, Dictionary<string, int> mListWordScore);

		[DllImport("user32.dll")]
		static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		static extern IntPtr GetActiveWindow ();

		[DllImport("user32.dll", EntryPoint = "FindWindow")]
		public static extern System.IntPtr FindWindow(string className, string windowName);


		public void RegisterReceiveResult (DelegateResult d)
		{
			mListResultListioner.Clear ();
			mListResultListioner.Add (d);
		}

		public void SetSpeechPlugin (CustomSpeechRecognizer c)
		{
			this.customSpeechRecognizer = c;
		}

		/// <summary>
		/// Averages the per-word scores with integer division and passes the map object itself, not
		/// a copy, so later scoring changes what the listener holds. Example: scores 100, 80 and 65
		/// give 245 / 3 = 81. With no expected words the total is 0.
		/// </summary>
		private void DeliverResult ()
		{
			int totalScore = 0;
			int score = 0;
			foreach (KeyValuePair<string, int> item in mListWordScore) {
				score += item.Value;
			}
			if (mListWordScore.Count > 0) {
				totalScore = score / mListWordScore.Count;
			}
			foreach (DelegateResult d in mListResultListioner) {
				if (d != null) {
					d (totalScore, mListWordScore);
				}
			}
		}

		/// <summary>
		/// Returns the same truncated average as DeliverResult without calling the listener.
		/// </summary>
		public int GetTemScore ()
		{
			int totalScore = 0;
			int score = 0;
			foreach (KeyValuePair<string, int> item in mListWordScore) {
				score += item.Value;
			}
			if (mListWordScore.Count > 0) {
				totalScore = score / mListWordScore.Count;
			}
			return totalScore;
		}

		/// <summary>
		/// Resets all scoring state, so it must run before listening starts. Example: "Hello,
		/// world!" becomes "hello world", giving keys hello and world at 0 and two false entries in
		/// mDetailScore.
		/// </summary>
		public void SetCorrectString (string correct)
		{
			this.mCorrectString = RemoveSpecChars (correct);
			this.mListCorrectWord.Clear ();
			this.mDetailScore.Clear ();
			this.mListWordScore.Clear ();
			// Spaces left around removed punctuation give no empty word.
			string[] s = this.mCorrectString.Split (new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string w in s) {
				mListCorrectWord.Add (w.ToLower ());
				this.mListWordScore [w.ToLower ()] = 0;
				mDetailScore.Add (false);
			}
		}

		private string RemoveSpecChars (string inputString)
		{
			// Drops only slashes, periods, commas, question marks and exclamation marks;
			// apostrophes and hyphens stay, so a heard word must keep them to match exactly.
			Regex rgx = new Regex ("[/.,?!]");
			string retString = rgx.Replace (inputString, string.Empty).Trim ().ToLower ();
			return retString;
		}

		public void OnErrorDuringRecord (string error)
		{
			Debug.LogError (error);
		}

		public void OnErrorOnStartRecord (string error)
		{
			Debug.LogError (error);
		}

		public void OnEndOfSpeech ()
		{
		}

		void Start ()
		{
			// Invoke calls the method by name after one second, so renaming InitSpeechPlugin stops
			// it from running.
			Invoke ("InitSpeechPlugin", 1f);
		}

		private void InitSpeechPlugin ()
		{
			// Only the mIsWin7_Build path uses the detection plugin; the other path builds its
			// recognizer in StarListion.
			if(HomeManager.instance.mIsWin7_Build){
				StartCoroutine (InitSpeech ());
			}
		}

		public void OnAuthorizationStatusFetched (AuthorizationStatus status)
		{
			Debug.Log ("AuthorizationStatus: " + status);
		}

		private string GetDeviceID ()
		{
			string deviceID = "";
			// Unity reports "n/a" where a device identifier is unsupported; the method then
			// returns an empty string.
			if ("n/a" != SystemInfo.deviceUniqueIdentifier) {
				deviceID = SystemInfo.deviceUniqueIdentifier;
				Debug.Log ("deviceUniqueIdentifier: " + deviceID);
			} else {
				Debug.Log ("Value returned by SystemInfo string properties which are not supported on the current platform.");
			}

			return deviceID;

		}

		void Update ()
		{
			
		}

		/// <summary>
		/// On the mIsWin7_Build path the plugin keeps running and only the flag drops; otherwise
		/// the dictation recognizer is stopped and disposed.
		/// </summary>
		public void StopListion ()
		{
			Debug.Log ("----Stop listion----");
			if (HomeManager.instance.mIsWin7_Build) {
				mStartListioning = false;
			} else {
				CloseDictationEngine ();
			}
		}

		public void EndListion ()
		{
		}

		public string GetFialResult ()
		{
			return this.mFinalResult;
		}

		public void RegisterRecievePoint ()
		{
		}

		/// <summary>
		/// Each call on the dictation path creates and starts a new recognizer.
		/// </summary>
		public void StarListion ()
		{
			if (HomeManager.instance.mIsWin7_Build) {
				this.mStartListioning = true;
			} else {
				StartDictationEngine ();
			}
		}

		/// <summary>
		/// The text may carry several transcripts separated by '~', and each is scored in turn. The
		/// callback fires only once all words reach 100.
		/// </summary>
		public void OnPartialResults (string result)
		{
			Debug.Log ("OnPartialResults: " + result);
			Debug.Log ("OnPartialResults: " + result + ". answer = " + this.mCorrectString);
			char[] split = {'~'};
			string[] strs = result.Split (split);
			foreach (string s in strs) {
				CalculatePointOnReceiveText (s);
			}
			if (IsAllCorrect ()) {
				StopListion ();
				DeliverResult ();
			}
		}

		public void OnFinalResult (string result)
		{
			this.OnReceiveFinalResults (result);
			Debug.Log ("OnFinalResult: " + result);
		}

		/// <summary>
		/// Unlike partial results, this always delivers, whatever the scores, and does not stop
		/// listening.
		/// </summary>
		public void OnReceiveFinalResults (string results)
		{
			Debug.Log ("OnReceiveFinalResults: " + results + ". answer = " + this.mCorrectString);
			char[] split = {'~'};
			string[] strs = results.Split (split);
			foreach (string s in strs) {
				CalculatePointOnReceiveText (s);
			}
			DeliverResult ();
		}

		/// <summary>
		/// Returns true when there are no expected words, so scoring then returns early and a
		/// delivery reports 0.
		/// </summary>
		private bool IsAllCorrect ()
		{
			bool b = true;
			foreach (string s in mListCorrectWord) {
				if (mListWordScore [s] != 100) {
					b = false;
					break;
				}
			}
			return b;
		}

		/// <summary>
		/// Scores letter overlap from 0 to 100. A matching first letter gives 50, and the rest of
		/// the 50 is shared by the distinct later letters of the expected word found anywhere in
		/// the heard word, divided by the expected word's length minus one. Example: expected
		/// "cat", heard "cut": c gives 50 and a found t gives 50 * 1 / 2 = 25, so 75, which the cap
		/// then turns into a random 60 to 70.
		/// </summary>
		private int CheckCharMatchCase (string correctWord, string userWord)
		{
			// Empty input on either side scores a flat 10, for example an empty heard word
			// produced by two spaces in a row.
			if (string.IsNullOrEmpty (correctWord) || string.IsNullOrEmpty (userWord)) {
				return 10;
			}
			char[] cs1 = correctWord.ToCharArray ();
			char[] cs2 = userWord.ToCharArray ();
			Dictionary<char, int> dictionaryCorrectCharUserCharMatch = new Dictionary<char, int> ();
			foreach (char letter in cs1) {
				dictionaryCorrectCharUserCharMatch [letter] = 0;
			}
			// Only the first letter must match in place; later letters count if they appear
			// anywhere in the heard word.
			if (cs1 [0] == cs2 [0]) {
				dictionaryCorrectCharUserCharMatch [cs1 [0]] = 1;
			}
     
			int c1Length = cs1.Length;
			int c2Length = cs2.Length;
			for (int i = 1; i < c1Length; i++) {
				for (int j = 0; j < c2Length; j++) {
					if (cs1 [i] == cs2 [j]) {
						dictionaryCorrectCharUserCharMatch [cs1 [i]] = 1;
					}
				}
			}
    
			int score = 0;
			int countCorrect = 0;
			int charFirstCorrectScore = 50;
			foreach (KeyValuePair<char, int> item in dictionaryCorrectCharUserCharMatch) {
				if (item.Key == cs1 [0]) {
					if (item.Value == 1) {
						score += charFirstCorrectScore;
					}
				} else {
					if (item.Value == 1) {
						countCorrect++;
					}
				}
			}
			if (cs1.Length > 1) {
				int temPoint = (100 - charFirstCorrectScore) * countCorrect / (cs1.Length - 1);
				score += temPoint;
			}
			// Random.Range with int arguments excludes the upper bound, so any score above 60
			// becomes 60 to 70. Letter matching alone therefore never reaches the 80 given to
			// approximate alternatives.
			if(score >60){
				score = UnityEngine.Random.Range(60,71);
			}
			Debug.Log("Cham tu: " + userWord + " . Point = " + score);
			return score;
		}
		/* HÀM XỬ LÝ KẾT QUẢ TRẢ VỀ TỪ SERVER */
		private void CalculatePointOnReceiveText (string resultText)
		{
			if (IsAllCorrect ()) {
				return;
			}
			Debug.Log ("CalculatePointOnReceiveText: " + resultText);
			// Splitting on single spaces keeps empty pieces where spaces repeat.
			string[] userWords = resultText.Split (' ');

			// Words already at 100 are skipped, so a score of 100 holds until SetCorrectString
			// resets it.
			foreach (string s in mListCorrectWord) {
				if (mListWordScore [s] == 100) {
					continue;
				}
				foreach (string user_word in userWords) {
					string word_user_say = user_word.ToLower ();
					if (word_user_say.CompareTo (s) == 0) {
						mListWordScore [s] =  100;
						// An exact match settles this expected word: stop looking at the other
						// heard words, or a later one listed as its sound-alike would lower it to 80.
						break;
					} else {
						// Alternatives come from APIRequest's tuDongAmIspeak table, keyed by the
						// expected word: a heard word in its right list gives 100, and one in its
						// approximate list gives 80.
						if (APIRequest.instance.jsonTuDongAm.tuDongAmIspeak.ContainsKey (s) && APIRequest.instance.jsonTuDongAm.tuDongAmIspeak [s] != null) {
							TrueFalse tf = APIRequest.instance.jsonTuDongAm.tuDongAmIspeak [s];
							for (int i = 0; i < tf.right.Count; i++) {
								if (word_user_say.Equals (tf.right [i])) {
									mListWordScore [s] = 100;
								}
							}
							for (int j = 0; j < tf.approximate.Count; j++) {
								if (word_user_say.Equals (tf.approximate [j])) {
									mListWordScore [s] = 80;
								}
							}
						} 
						// Words with no entry in the alternatives table, or with no right or
						// approximate hit, fall through to letter matching, keeping the best heard word.
						if(mListWordScore [s] < 80){
							//match theo từng ký tự  
							int point = CheckCharMatchCase (s, word_user_say);
							mListWordScore [s] = Math.Max (mListWordScore [s], point);
						}
					}
				}
			}
		}

		void OnDisable ()
		{
			CloseDictationEngine ();
		}

		void OnDestroy ()
		{
			CloseDictationEngine ();
		}

		/// <summary>
		/// CloseDictationEngine removes these same four handlers before stopping and disposing the
		/// recognizer.
		/// </summary>
		private void StartDictationEngine ()
		{
			dictationRecognizer = new DictationRecognizer ();

			dictationRecognizer.DictationHypothesis += DictationRecognizer_OnDictationHypothesis;
			dictationRecognizer.DictationResult += DictationRecognizer_OnDictationResult;
			dictationRecognizer.DictationComplete += DictationRecognizer_OnDictationComplete;
			dictationRecognizer.DictationError += DictationRecognizer_OnDictationError;
			dictationRecognizer.Start ();
			Debug.Log("START RECORD WIN10");
		}


		private void DictationRecognizer_OnDictationComplete (DictationCompletionCause completionCause)
		{
			Debug.Log ("OnDictationComplete: " + completionCause);
			// Only failure causes shut the recognizer down; any other cause leaves it as it is.
			switch (completionCause) {
			case DictationCompletionCause.UnknownError:
			case DictationCompletionCause.AudioQualityFailure:
			case DictationCompletionCause.MicrophoneUnavailable:
			case DictationCompletionCause.NetworkFailure:
				CloseDictationEngine ();
				break;
			default:
				break;
			}

		}

		private void OnApplicationQuit ()
		{
			CloseDictationEngine ();
		}

		/// <summary>
		/// Runs from StopListion, OnDisable, OnDestroy, OnApplicationQuit and failed completions.
		/// Stop is attempted only while the recognizer reports Running.
		/// </summary>
		private void CloseDictationEngine ()
		{
			if (dictationRecognizer != null) {
				Debug.Log("STOP RECORD WIN10");
				dictationRecognizer.DictationHypothesis -= DictationRecognizer_OnDictationHypothesis;
				dictationRecognizer.DictationComplete -= DictationRecognizer_OnDictationComplete;
				dictationRecognizer.DictationResult -= DictationRecognizer_OnDictationResult;
				dictationRecognizer.DictationError -= DictationRecognizer_OnDictationError;
		
				if (dictationRecognizer.Status == SpeechSystemStatus.Running) {
					dictationRecognizer.Stop ();
				}
		
				dictationRecognizer.Dispose ();
			}
		}

		/// <summary>
		/// Hypotheses are interim. They trigger delivery only when every word is correct, and then
		/// also shut the recognizer.
		/// </summary>
		private void DictationRecognizer_OnDictationHypothesis (string text)
		{
			Debug.Log ("Dictation hypothesis: " + text);
			CalculatePointOnReceiveText (text);
			if (IsAllCorrect ()) {
				StopListion ();
				DeliverResult ();
			}
		}

		/// <summary>
		/// Each final phrase is scored and delivered whether or not every word is correct.
		/// </summary>
		private void DictationRecognizer_OnDictationResult (string text, ConfidenceLevel confidence)
		{
			Debug.Log ("Dictation result: " + text);
			CalculatePointOnReceiveText (text);
			IsAllCorrect ();
			DeliverResult ();
		}

		private void DictationRecognizer_OnDictationError (string error, int hresult)
		{
			Debug.Log ("Dictation error: " + error);
		}

       /// <summary>
       /// Started once from InitSpeechPlugin. It waits one frame at a time until the plugin reports
       /// available, then sets US English and attaches HandleDetectionResult.
       /// </summary>
       private IEnumerator InitSpeech() {
            if (_mSpeechDetectionPlugin == null) {
                _mSpeechDetectionPlugin = ProxySpeechDetectionPlugin.GetInstance();
            }
            if (_mSpeechDetectionPlugin == null) {
                Debug.LogError("WebGL Speech khong duoc set");
                yield break;
            }
            while (!_mSpeechDetectionPlugin.IsAvailable()) {
                yield return null;
            }
            _mSpeechDetectionPlugin.SetLanguage("en-US");
            _mSpeechDetectionPlugin.AddListenerOnDetectionResult(HandleDetectionResult);
            Debug.Log("WebGL Speech ready to use");
        }

		/// <summary>
		/// Returns false on every path and ignores input until StarListion has set
		/// mStartListioning. Each non-empty alternative transcript of each result is scored.
		/// </summary>
		private bool HandleDetectionResult(DetectionResult detectionResult) {
		Debug.Log("WebGL recieve signal HandleDetectionResult");
		if(!mStartListioning) {
			return false;
		}
			Debug.Log("WebGL HandleDetectionResult");
			if(detectionResult == null) {
				return false;
			}
			SpeechRecognitionResult[] results = detectionResult.results;
			if(results == null) {
				return false;
			}
			foreach(var result in results) {
				SpeechRecognitionAlternative[] alternatives = result.alternatives;
				if(alternatives != null) {
					foreach(var alternative in alternatives) {
						if (!string.IsNullOrEmpty(alternative.transcript)) {
							Debug.Log("========== Win7 check Point: " + alternative.transcript.ToLower());
							// Final and interim transcripts are scored the same way, and a result
							// is delivered once, when every word is correct; listening then stops.
							if (result.isFinal) {
								this.CalculatePointOnReceiveText(alternative.transcript);
								if (IsAllCorrect()) {
									StopListion();
									DeliverResult();
									return false;
								}
							} else {
								this.CalculatePointOnReceiveText(alternative.transcript);
								if (IsAllCorrect()) {
									StopListion();
									DeliverResult();
									return false;
								}
							}
						}
					}
				}
			}
			return false;
		}
	}
}
