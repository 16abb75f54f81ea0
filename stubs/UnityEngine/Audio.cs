// Stand-in for Unity's AudioSource and AudioClip: blank clips; a source keeps its settings and plays no sound; Play, PlayOneShot and Stop are logged.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;

        public void Play()
        {
            Debug.Log("AudioSource.Play " + clip?.name);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Debug.Log("AudioSource.PlayOneShot " + clip?.name);
        }

        public void Stop()
        {
            Debug.Log("AudioSource.Stop " + clip?.name);
        }
    }
}
