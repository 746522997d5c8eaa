/*
 * Plays guitar sounds on six per-string AudioSources, using clips from the acoustic or electronic
 * set, and plays recorded WAV files on a seventh source. A chord string has one character per
 * string, decoded to a fret and then to a pitch multiplier. Awake must run first, because every
 * static method reaches the single instance it stores. Update sends onStopPlayRecord once recorded
 * playback ends.
 */
using UnityEngine;
using System;
using System.IO;

public class SoundScript : MonoBehaviour
{

	public AudioClip[] accousticClips;
	public AudioClip[] electronicClips;
	public static string strSelectedChordValue = "000000";
	public static string chords_library;

	private static SoundScript instance;
	private AudioSource[] lineSources = new AudioSource[6];
	private AudioSource recordSource;
	private bool playingRecord;

	void Awake () {
		instance = this;
		// Each saved chord is a name, a colon and six string characters, followed by '*'.
		chords_library = PlayerPrefs.GetString ("chords_library", "C:X32010*D:XX0232*E:022100*F:133211*G:320003*A:X02220*Am:X02210*Dm:XX0231*Em:022000*");
		for (int i = 0; i < 6; i++) {
			lineSources [i] = gameObject.AddComponent<AudioSource> ();
		}
		recordSource = gameObject.AddComponent<AudioSource> ();
	}

	void Update () {
		if (playingRecord && !recordSource.isPlaying) {
			playingRecord = false;
			gameObject.SendMessage ("onStopPlayRecord");
		}
	}

	public static float GetPitchOfSoundFromFret (int fret) {
		// Each fret raises the pitch one semitone, so fret 12 gives about 2.0, one octave up.
		return (float)Math.Pow (1.0594546, fret);
	}

	//'0'..'9' are frets 0 to 9, 'a', 'b' ... frets 10, 11 ...; anything else (X) is a muted string
	public static int decodeNumberFromString (char c) {
		if (c >= '0' && c <= '9') return c - '0';
		if (c >= 'a' && c <= 'z') return c - 'a' + 10;
		return -1;
	}

	public static float decodePitchFromString (char c) {
		int fret = decodeNumberFromString (c);
		// A muted string gets pitch 0, which PlaySolo and PlayChord take as "do not sound".
		return fret < 0 ? 0f : GetPitchOfSoundFromFret (fret);
	}

	//the note fret semitones above baseMusic, such as "E", "D1" or "C#2"; the octave rises at C
	public static string getMusicCode (string baseMusic, int fret) {
		string[] notes = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };
		int letters = baseMusic.Length > 1 && baseMusic [1] == '#' ? 2 : 1;
		int octave = baseMusic.Length > letters ? baseMusic [letters] - '0' : 0;
		// For example, ("C#2", 3) gives code 24 + 1 + 3 = 28, which becomes notes[4] plus "2", so
		// "E2"; octave 0 adds no digit.
		int code = octave * 12 + Array.IndexOf (notes, baseMusic.Substring (0, letters)) + fret;
		return notes [code % 12] + (code / 12 > 0 ? (code / 12).ToString () : string.Empty);
	}

	public static void PlaySolo (int line, float pitch) {
		if (pitch == 0f) return;
		if (AppManager.isVibrate) Handheld.Vibrate ();
		instance.PlayLine (line, pitch, 0f);
	}

	//strums the strings that are not muted: "up" from the high string down, else from the low string up
	public static void PlayChord (string chord, string style) {
		LineScript.vibrateLines ();
		for (int i = 0; i < 6; i++) {
			int line = "up".Equals (style) ? 5 - i : i;
			float pitch = decodePitchFromString (chord [line]);
			// Each later string starts 0.05 s after the previous one, which staggers the strum.
			if (pitch != 0f) instance.PlayLine (line, pitch, i * 0.05f);
		}
	}

	private void PlayLine (int line, float pitch, float delay) {
		AudioSource source = lineSources [line];
		// The clip index is the string number, so each clip array needs at least six entries.
		source.clip = ("electronic".Equals (AppManager.getInstance ().guitarType) ? electronicClips : accousticClips) [line];
		source.pitch = pitch;
		source.PlayDelayed (delay);
	}

	//plays a WAV file as AppManager writes it: channels at byte 22, sample rate at 24, 16-bit samples from 44
	public static void PlayRecord (string path) {
		try {
			byte[] bytes = File.ReadAllBytes (path);
			int channels = BitConverter.ToInt16 (bytes, 22);
			float[] data = new float[(bytes.Length - 44) / 2];
			for (int i = 0; i < data.Length; i++) {
				data [i] = BitConverter.ToInt16 (bytes, 44 + i * 2) / 32768f;
			}
			// The clip length is given in frames, so 500,000 stereo samples make 250,000 frames.
			AudioClip clip = AudioClip.Create (Path.GetFileName (path), data.Length / channels, channels, BitConverter.ToInt32 (bytes, 24), false);
			clip.SetData (data, 0);
			instance.recordSource.clip = clip;
			instance.recordSource.Play ();
			// The flag lets Update notice when playback ends.
			instance.playingRecord = true;
		} catch (IOException e) {
			Debug.LogError (e.Message);
		}
	}

	public static bool isPlayingRecord () {
		return instance.recordSource.isPlaying;
	}
}
