/*
 * Plays sound effects by name from a serialized clip list, through the AudioSource on the same
 * object, which Awake fetches. PlaySfx takes the first clip whose name matches and does nothing
 * for an unknown name. MuteAudio mutes that source. The character-sound mute flag is only stored
 * here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// Plays named sound effects; the character's sounds can be muted on their own.
    /// </summary>
    [Prefab("AudioManager")]
    [RequireComponent(typeof(AudioSource))]
    public class AudioManager : SingletonMonoBehaviour<AudioManager>
    {
        [SerializeField]
        private List<AudioClip> _clips = new List<AudioClip>();

        private AudioSource _audioSource;
        private bool _muteCharacterSound;

        public bool MuteCharacterSound
        {
            get { return _muteCharacterSound; }
            set { _muteCharacterSound = value; }
        }

        private void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        public void PlaySfx(string name)
        {
            var clip = _clips.Find(c => c.name == name);
            if (clip != null)
            {
                _audioSource.clip = clip;
                _audioSource.Play();
            }
        }

        public void MuteAudio(bool mute)
        {
            _audioSource.mute = mute;
        }
    }
}
