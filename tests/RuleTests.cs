/*
 * Xunit facts on SoundScript's rules for note names, chord characters and fret pitches, and on how
 * PlayRecord times a WAV file from its header. The assembly attribute turns off parallel runs,
 * since tests share static state such as Console.Out and the data path.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class RuleTests
{
	[Fact]
	public void MusicCodeCountsSemitonesAboveTheBase () {
		Assert.Equal ("F", SoundScript.getMusicCode ("E", 1));
		// Counting eight semitones up from E passes the octave at C, which gets the suffix 1, and
		// B1 plus one gives C2.
		Assert.Equal ("C1", SoundScript.getMusicCode ("E", 8));
		Assert.Equal ("C2", SoundScript.getMusicCode ("B1", 1));
		Assert.Equal ("A#1", SoundScript.getMusicCode ("G1", 3));
		Assert.Equal ("D", SoundScript.getMusicCode ("C#", 1));
		Assert.Equal ("A", SoundScript.getMusicCode ("A", 0));
	}

	[Fact]
	public void ChordCharactersGiveFretsAndPitches () {
		Assert.Equal (3, SoundScript.decodeNumberFromString ('3'));
		Assert.Equal (11, SoundScript.decodeNumberFromString ('b'));
		Assert.Equal (-1, SoundScript.decodeNumberFromString ('X'));
		Assert.Equal (0f, SoundScript.decodePitchFromString ('X'));
		Assert.Equal (1f, SoundScript.decodePitchFromString ('0'));
		// 'c' is fret 12, one octave up, so the pitch is about 2.
		Assert.Equal (2f, SoundScript.decodePitchFromString ('c'), 3);
		Assert.Equal (1.0594546f, SoundScript.GetPitchOfSoundFromFret (1), 5);
	}

	[Fact]
	public void PlayRecordReadsChannelsRateAndLengthFromTheWavHeader () {
		JobTests.Launch ();
		string path = Path.Combine (Application.persistentDataPath, "half.wav");
		byte[] wav = new byte[44 + 11025 * 2 * 2];
		BitConverter.GetBytes ((short)2).CopyTo (wav, 22);
		BitConverter.GetBytes (22050).CopyTo (wav, 24);
		File.WriteAllBytes (path, wav);
		SoundScript.PlayRecord (path);
		// At 22050 Hz, 11025 frames last 0.5 s, so playback still runs after 0.15, 0.30 and 0.45 s
		// and has stopped by 0.60 s.
		bool[] playing = Enumerable.Range (0, 5).Select (i => { Player.Frame (0.15f); return SoundScript.isPlayingRecord (); }).ToArray ();
		Assert.Equal (new[] { true, true, true, false, false }, playing);
	}
}
