/*
 * A pistol variant that shows its cylinder as individual bullet models. While enabled, it listens
 * for the animator's reload-state event. Reloading passes the number of rounds it can take to the
 * animator, the dropping step ejects that many spent copies, and per-index Activate calls bring
 * the loaded models back after delays. Each ejected copy drifts and spins for one second before it
 * is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Revolver : Pistol, IOnActivateBulletHandler, IOnDropBulletsHandler
{
    [SerializeField]
    float minBulletDropSoundDelay = 0.1f;
    [SerializeField]
    float maxBulletDropSoundDelay = 0.4f;
    [SerializeField]
    float   shellsMinSpeed = 1.0f;
    [SerializeField]
    float   shellsMaxSpeed = 1.5f;
    [SerializeField]
    float   shellsRotationRange = 10f;
    [SerializeField]
    AudioClip   bulletDrop;
    [SerializeField]
    List<Transform> bullets;

    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.Instance.OnEnterReloadState += OnEnterReloadState;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.Instance.OnEnterReloadState -= OnEnterReloadState;
    }


    /// <summary>
    /// Handles the first count entries of bullets, so count must not exceed its size. Each real
    /// model is hidden and replaced by a clone under the same parent that animates away, with its
    /// drop sound offset by a random delay.
    /// </summary>
    IEnumerator DropBullets(int count, float delay)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < count; i++)
        {
            GameObject obj = Instantiate(bullets[i].gameObject,
                                         bullets[i].transform.position,
                                         bullets[i].transform.rotation);
            obj.transform.SetParent(bullets[i].transform.parent);


            StartCoroutine(UpdateBullet(obj));
            Destroy(obj, 1.0f);
            bullets[i].gameObject.SetActive(false);

            if (bulletDrop)
            {
                StartCoroutine(DoPlaySound(bulletDrop,
                                           Random.Range(minBulletDropSoundDelay, maxBulletDropSoundDelay)));
            }
        }
    }
    /// <summary>
    /// Moves the shell backward along its own forward axis and spins it at per-axis rates in
    /// degrees per second; at speed 1.25 and 0.02 s frames it travels 0.025 units a frame. The loop
    /// ends once the object is destroyed.
    /// </summary>
    IEnumerator UpdateBullet(GameObject obj)
    {
        Vector3 rotationSpeed = new Vector3(Random.Range(-shellsRotationRange,shellsRotationRange),
                                            Random.Range(-shellsRotationRange,shellsRotationRange),
                                            Random.Range(-shellsRotationRange,shellsRotationRange));

        float speed = Random.Range(shellsMinSpeed,shellsMaxSpeed);

        while (obj != null)
        {
            obj.transform.position -= obj.transform.forward * Time.deltaTime * speed;
            obj.transform.Rotate(rotationSpeed * Time.deltaTime);
            yield return null;
        }
    }
    public void DropBullets(float delay)
    {
        StartCoroutine(DropBullets(holder.ReloadPossibility,
                                   delay));
    }

    public override void Reload()
    {
        m_animator.SetInteger(WeaponAnimationParameters.AmmoToReloadHash,
                              holder.ReloadPossibility);
        base.Reload();
    }
    /// <summary>
    /// Entering the reload state clears the player's reload flag; the exit handler clears it again
    /// after adding one round.
    /// </summary>
    protected virtual void OnEnterReloadState(AnimatorStateInfo info)
    {
        Singleton<Player>.Instance.FPPlayer.Reload.Active = false;
    }
    protected override void OnExitReloadState()
    {
        holder.ReloadAmmo(1);
        Singleton<Player>.Instance.FPPlayer.Reload.Active = false;
    }

    public void Activate(int index, float delay)
    {
        StartCoroutine(ActivateBullet(index, delay));
    }

    IEnumerator ActivateBullet(int index, float delay)
    {
        yield return new WaitForSeconds(delay);

        bullets[index].gameObject.SetActive(true);
    }
}
