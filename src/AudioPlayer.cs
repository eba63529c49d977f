/*
 * Keeps one AudioSource per configured sound and music clip, each on a generated child named after
 * its clip under "Sound" and "Music" children, and plays, pauses, stops or destroys them by list
 * index. Awake registers the static instance and, since it also runs in the editor, rebuilds those
 * children from the AudioSet lists through init when the source arrays are unset. Ids are
 * positions in sounds and musics, and an entry with no clip leaves a null slot that every call
 * skips. curMusicId tracks one current music track so playMusic switches tracks, while sounds play
 * independently.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(AudioListener))]
[ExecuteInEditMode]
public class AudioPlayer : MonoBehaviour
{
    //                                                                     AudioSet
    [Serializable]
    public sealed class AudioSet
    {
        /// <summary>
        /// init copies these settings onto the generated AudioSource; volume is also the base that
        /// the volume setters multiply.
        /// </summary>
        public AudioClip clip = null;
        public bool loop = false;
        public bool playOnAwake = false;
        public float volume = 1f;
        public float pitch = 1f;
        public AudioRolloffMode mode = AudioRolloffMode.Linear;
    }

    //                                                      Property
    public static AudioPlayer instance = null;

    //                                                      Public 
    public List<AudioSet> sounds = null;
    /// <summary>
    /// The index into this list is the id taken by playMusic, pauseMusic and destroyMusic;
    /// musicSrcs runs parallel to it.
    /// </summary>
    public List<AudioSet> musics = null;

    //                                                      Private
    private AudioSource[] soundSrcs = null;
    private AudioSource[] musicSrcs = null;

    /// <summary>
    /// -1 means no current track; playMusic sets it, and destroyMusic clears it when the destroyed
    /// track was still playing.
    /// </summary>
    private int curMusicId = -1;
    
    //                                                      Funtion
    void Awake()
    {
        // There is no Update, so disabling has no effect on the public calls.
        this.enabled = false;
        // Each Awake overwrites the static reference, so the latest AudioPlayer to wake is the one
        // reachable through instance.
        instance = this;

        if(soundSrcs == null || musicSrcs == null )
        {
            init();
        }

        if (sounds != null)
        {
            if(soundSrcs == null)
            {
                soundSrcs = new AudioSource[sounds.Count];
                Transform trans = this.transform.Find("Sound");
                if(trans != null)
                {
                    for (int count = sounds.Count - 1; count >= 0; --count)
                    {
                        if (sounds[count].clip != null)
                        {
                            soundSrcs[count] = trans.Find(sounds[count].clip.name).GetComponent<AudioSource>();
                        }
                    }
                }
            }
        }
                
        if (musics != null)
        {
            if(musicSrcs == null)
            {
                musicSrcs = new AudioSource[musics.Count];
                Transform trans = this.transform.Find("Music");
                if(trans != null)
                {
                    for (int count = musics.Count - 1; count >= 0; --count)
                    {
                        if (musics[count].clip != null)
                        {
                            musicSrcs[count] = trans.Find(musics[count].clip.name).GetComponent<AudioSource>();
                        }
                    }
                }
            }
        }
    }

    void init()
    {
        Transform selfTrans = this.transform;
        if (selfTrans.Find("Sound") != null)
        {
            // Drops previously generated children at once (edit mode refuses Destroy) so editor
            // reloads don't stack duplicates.
            DestroyImmediate(selfTrans.Find("Sound").gameObject);
        }

        // The root is created even when the list is null, so a later Find("Sound") still finds a
        // child.
        Transform transRoot = new GameObject("Sound").transform;
        transRoot.parent = selfTrans;
        GameObject newGo = null;
        AudioSource newSrc = null;
        AudioSet audioSet = null;
        if (sounds != null)
        {
            soundSrcs = new AudioSource[sounds.Count];

            // Each index writes only its own slot, so walking order doesn't matter; an entry with
            // a null clip leaves its slot null.
            for (int count = sounds.Count - 1; count >= 0; --count)
            {
                audioSet = sounds[count];
                if (audioSet.clip != null)
                {
                    newGo = new GameObject(audioSet.clip.name);
                    newGo.transform.parent = transRoot;
                    newSrc = newGo.AddComponent<AudioSource>();
                    newSrc.clip = audioSet.clip;
                    newSrc.volume = audioSet.volume;
                    newSrc.pitch = audioSet.pitch;
                    newSrc.playOnAwake = audioSet.playOnAwake;
                    newSrc.loop = audioSet.loop;
                    newSrc.rolloffMode = audioSet.mode;
                    soundSrcs[count] = newSrc;
                }
            }
        }


        if (selfTrans.Find("Music") != null)
        {
            DestroyImmediate(selfTrans.Find("Music").gameObject);
        }
        transRoot = new GameObject("Music").transform;
        transRoot.parent = selfTrans;
        if (musics != null)
        {
            musicSrcs = new AudioSource[musics.Count];

            for (int count = musics.Count - 1; count >= 0; --count)
            {
                audioSet = musics[count];
                if (audioSet.clip != null)
                {
                    newGo = new GameObject(audioSet.clip.name);
                    newGo.transform.parent = transRoot;
                    newSrc = newGo.AddComponent<AudioSource>();
                    newSrc.clip = audioSet.clip;
                    newSrc.volume = audioSet.volume;
                    newSrc.pitch = audioSet.pitch;
                    newSrc.playOnAwake = audioSet.playOnAwake;
                    newSrc.loop = audioSet.loop;
                    newSrc.rolloffMode = audioSet.mode;
                    musicSrcs[count] = newSrc;
                }
            }
        }        
    }

    //                                                      Public Function
    //                                                         播放声音
    public void playSound(int soundId)
    {
        AudioSource src = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            src = soundSrcs[soundId];
            if (src != null)
            {
                // A non-looping sound that is already playing restarts from the beginning, while a
                // looping one keeps playing untouched.
                if (src.isPlaying)
                {
                    if (!src.loop)
                    {
                        src.Stop();
                        src.Play();
                    }
                }
                else
                {
                    src.Play();
                }
            }
        }
    }
    //                                                         播放音乐
    public void playMusic(int musicId)
    {
        AudioSource src = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            // If there is a current track, asking for it again only calls Play when it isn't
            // playing, and asking for a different one stops it first.
            if (curMusicId >= 0 && curMusicId < musicSrcs.Length)
            {
                src = musicSrcs[curMusicId];
                if (src != null)
                {
                    if (curMusicId == musicId)
                    {
                        if (!src.isPlaying)
                        {
                            src.Play();
                        }
                        return;
                    }
                    else
                    {
                        src.Stop();
                    }
                }
            }
            // Example: playMusic(2) twice leaves track 2 running, then playMusic(0) stops 2,
            // starts 0 and makes 0 current; the id becomes current even if its slot is null.
            src = musicSrcs[musicId];
            if (src != null)
            {
                src.Play();
            }
            curMusicId = musicId;

        }
    }
    //                                                         暂停音乐
    public void pauseMusic(int musicId)
    {
        AudioSource src = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            // Pausing leaves curMusicId unchanged, so a later playMusic with the same id sees
            // isPlaying false and calls Play.
            src = musicSrcs[musicId];
            if (src != null)
            {
                src.Pause();
            }
        }
    }
    //                                                         停止声音
    public void stopSound(int soundId)
    {
        AudioSource src = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            src = soundSrcs[soundId];
            if (src != null)
            {
                src.Stop();
            }
        }
    }

    public void destroyMusic(int musicId)
    {
        AudioSource src = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            src = musicSrcs[musicId];
            if (src != null)
            {
                if (src.isPlaying)
                {
                    src.Stop();
                    curMusicId = -1;
                }
                // Nulling both the slot and the clip makes every later call with this id do
                // nothing, and a later init skips it.
                musicSrcs[musicId] = null;
                musics[musicId].clip = null;
                Destroy(src.gameObject);
            }
        }
    }

    public void destroySound(int soundId)
    {
        AudioSource src = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            src = soundSrcs[soundId];
            if (src != null)
            {
                if (src.isPlaying) src.Stop();
                soundSrcs[soundId] = null;
                sounds[soundId].clip = null;
                Destroy(src.gameObject);
            }
        }
    }
    //                                                         设置声音音量
    public void setSoundVolume(float volume)
    {
        AudioSource src = null;
        for (int count = soundSrcs.Length - 1; count >= 0; --count)
        {
            src = soundSrcs[count];
            if (src != null)
            {
                // Scales from the configured volume, not the current one, so repeated calls don't
                // compound; for example, 0.5 configured and 0.8 passed gives 0.4.
                src.volume = sounds[count].volume * volume;
            }
        }
    }

    //                                                         设置音乐音量
    public void setMusicVolume(float volume)
    {
        AudioSource src = null;
        for (int count = musicSrcs.Length - 1; count >= 0; --count)
        {
            src = musicSrcs[count];
            if (src != null)
            {
                src.volume = musics[count].volume * volume;
            }
        }
    }
    	

}
