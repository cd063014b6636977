using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tag arrays run in parallel with their clip, source and volume arrays and must match in length.
/// </summary>
public class SoundScript : MonoBehaviour
{

    public AudioClip[] audioClips;
    public string[] clipTags;
    public AudioSource[] audioSources;
    public string[] sourceTags;
    public float[] sourceVolumes; // for adjusting each source's volume independent of the overall volumes

    void Start() {
        AdjustVolume();
    }

    /// <summary>
    /// Every source whose tag is not "music" follows soundVolume; per-source volumes multiply the
    /// global one.
    /// </summary>
    public void AdjustVolume() { // adjusts the audio sources' volume
        RunManager run = GameObject.Find("RunManager").GetComponent<RunManager>();
        for(int i = 0; i < sourceTags.Length; i++) {
            if(sourceTags[i] != "music") {
                audioSources[i].volume = sourceVolumes[i] * run.soundVolume;
            } else {
                audioSources[i].volume = sourceVolumes[i] * run.musicVolume;
            }
        }
    }

    public AudioSource GetSource(string _tag) { // returns a source based on a tag given
        AudioSource source = null;
        for(int i = 0; i <  sourceTags.Length; i++) {
            // On duplicate tags the last match wins; an unknown tag gives null.
            if(_tag == sourceTags[i]) {
                source = audioSources[i];
            }
        }
        return source;
    }

    public AudioClip GetClip(string tag) { // returns a clip by a given tag
        AudioClip clip = null;
        for(int i = 0; i < clipTags.Length; i++) {
            if(tag == clipTags[i]) {
                clip = audioClips[i];
            }
        }
        return clip;
    }

    public void PlayRandomToggle(string source, float minDelay, float maxDelay) {
        StartCoroutine(RandomToggle(GetSource(source), minDelay, maxDelay));
    }

    /// <summary>
    /// Runs forever, playing the source on about half of the cycles and stopping it at the end of
    /// each cycle.
    /// </summary>
    IEnumerator RandomToggle(AudioSource audioSource, float min, float max) {
        float coin = Random.Range(0f, 1f);
        if(coin > 0.5f) {
            audioSource.Play();
        }

        yield return new WaitForSeconds(Random.Range(min, max));

        audioSource.Stop();

        // Each cycle starts a new coroutine, and all of them stop only with StopCoroutine or when
        // the object is gone.
        StartCoroutine(RandomToggle(audioSource, min, max));
    }

    public void PlayAudioClip(string clipTag, string sourceTag) { // plays an audio clip by a given tag in a given source
        for(int i = 0; i < clipTags.Length; i++) {
            // Every clip with a matching tag is played, so duplicate tags give overlapping sounds.
            if(clipTag == clipTags[i]) {
                GetSource(sourceTag).PlayOneShot(audioClips[i]);
            }
        }
    }

    public void PlayAudioClip(string clipTag) { // plays an audio clip by a given tag in the default source
        PlayAudioClip(clipTag, sourceTags[0]);
    }

    public void PlayRandom(string[] tags, string source) { // plays a random audio clip from a given range of tags s.t only the sounds we want to play choose from that range
        string soundToPlay = GetRandomSound(tags);
        PlayAudioClip(soundToPlay, source);
    }

    public string GetRandomSound(string[] eligibleTags) { // picks a random clip tag, and returns it.
        // The int overload excludes the upper bound, so every index is valid; an empty array
        // throws.
        int clip = Random.Range(0, eligibleTags.Length);
        return eligibleTags[clip];
    }

    public void PlayRandomLoop(string[] sounds, string source, float minDelay, float maxDelay) {
        StartCoroutine(Loop(sounds, source, minDelay, maxDelay));
    }

    /// <summary>
    /// Waits first, so the first sound plays only after a delay between min and max.
    /// </summary>
    IEnumerator Loop(string[] sounds, string source, float min, float max) {
        yield return new WaitForSeconds(Random.Range(min, max));

        PlayAudioClip(GetRandomSound(sounds), source);

        StartCoroutine(Loop(sounds, source, min, max));
    }
}
