/*
 * Keeps one AudioManager in am across scenes and plays music and effect sources by index. Songs
 * and Effects values are cast to array indexes, so their order must match the musics and effects
 * arrays. FadingOut lowers a track to silence, stops it and restores its volume from the player's
 * settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public AudioSource[] musics;
    public AudioSource[] effects;

    public static AudioManager am;

    private void Awake()
    {
        if (am == null)
        {
            am = this;
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void PlayMusic(Songs s)
    {
        musics[(int) s].Play();
    }
    public void PlayMusic(int s)
    {
        musics[s].Play();
    }
    public void FadeOut(Songs s)
    {
        StartCoroutine(FadingOut(s));
    }
    public void FadeOut(int s)
    {
        StartCoroutine(FadingOut((Songs)s));
    }
    public IEnumerator FadingOut(Songs s)
    {
        // Volume drops 0.25 every 0.1 s, so from 1.0 it takes four steps, about 0.4 s. Afterward
        // it becomes musicVolume/100; for example, 80 gives 0.8.
        while(musics[(int) s].volume > 0)
        {
            musics[(int)s].volume-=0.25f;
            yield return new WaitForSeconds(0.1f);
        }
        musics[(int)s].Stop();
        musics[(int)s].volume = PlayerAccount.pa.pd.musicVolume / 100f;
    }
    public void PlayEffect(Effects effect)
    {
        effects[(int)effect].Play();
    }
    public void SetMusicVolume(float volume)
    {
        foreach (AudioSource music in musics)
        {
            music.volume = volume;
        }
    }
    public void SetEffectsVolume(float volume)
    {
        foreach (AudioSource effect in effects)
        {
            effect.volume = volume;
        }
    }
}
