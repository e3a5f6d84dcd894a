/*
 * Plays random gunshot clips with a brief flare and a burst of sparks, in a loop with random
 * pauses between shots. PlayRandomShots restarts the loop and StopRandomShots ends it. Instance
 * points to whichever component was enabled last.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GunShots : MonoBehaviour
{
	[SerializeField]
	private AudioClip[] gunShots;

	[SerializeField]
	private float minPause = 0.2f;

	[SerializeField]
	private float maxPause = 1f;

	[SerializeField]
	private float flareSize = 1.7f;

	[SerializeField]
	private Renderer gunShotFlare;

	[SerializeField]
	private ParticleSystem gunShotSparks;

	private static GunShots _instance;

	private AudioSource audioShots;

    private Coroutine co;

    public static GunShots Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		audioShots = GetComponent<AudioSource>();
	}

	private void OnEnable()
	{
		_instance = this;
	}

	public void RandomShot()
	{
		// Integer Random.Range excludes the upper bound, so the index always falls within the clip
		// array.
		audioShots.clip = gunShots[Random.Range(0, gunShots.Length)];
		audioShots.loop = false;
		audioShots.Play();
	}

    public void PlayRandomShots()
    {
        if (co != null)
            StopCoroutine(co);
        co = null;
        co = StartCoroutine(playShots());
    }

    public void StopRandomShots()
    {
        if (co != null)
            StopCoroutine(co);
        co = null;
    }


	private IEnumerator playShots()
	{
        while (true)
        {
            RandomShot();
		    gunShotSparks.Emit(30);
		    gunShotFlare.enabled = true;
		    // The flare scale starts from zero and is punched toward flareSize and back within 0.1
		    // seconds.
		    gunShotFlare.transform.localScale = Vector3.zero;
		    gunShotFlare.transform.DOPunchScale(
			    Vector3.one * flareSize, 0.1f, 1, 0f);
		    // The flare shows for 0.15 seconds and then stays hidden for a random pause between
		    // minPause and maxPause.
		    yield return new WaitForSeconds(0.15f);
		    gunShotFlare.enabled = false;
		    yield return new WaitForSeconds(Random.Range(minPause, maxPause));
        }
	}
}
