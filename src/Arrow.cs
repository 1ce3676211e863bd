/*
 * A bow-held arrow that, when shot, clones itself as a free physics projectile and hides the held
 * copy; the clone flies, sticks into what it hits and damages it. Shoot runs on the held copy and
 * DoShoot on the clone. The clone keeps the Bow found above the held copy so that hits can credit
 * it.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    [SerializeField] SingleUnityLayer arrowLayer;
    [SerializeField] Collider arrowCollider;
    [SerializeField] Rigidbody body;
    [SerializeField] float scale=0.5f;
    [SerializeField] float damage=80f;
    [SerializeField] float frictionAmount = 5f;
    [SerializeField] float lifeTime=30f;
    [SerializeField] private Vector3 arrowSpeed = Vector3.forward * 30;

    private Bow parent;

    public void Shoot()
    {
        parent = GetComponentInParent<Bow>();
        // The clone is unparented and keeps its world pose. The Bow reference is copied after
        // DoShoot, which does not read it.
        GameObject newArrow = GameObject.Instantiate(gameObject,null,true);
        newArrow.transform.position=transform.position;
        newArrow.transform.rotation=transform.rotation;
        if (newArrow!=null)
        {
            Arrow a=newArrow.GetComponent<Arrow>();
            a.DoShoot();
            a.parent = parent;
        }
        gameObject.SetActive(false);
    }

    private void DoShoot()
    {
        transform.localScale=Vector3.one*scale;
        gameObject.layer=arrowLayer.LayerIndex;
        arrowCollider.enabled=true;
        body.isKinematic=false;
        // arrowSpeed is in local space, so the default (0,0,30) becomes 30 units per second along
        // the arrow's forward axis.
        body.velocity=transform.TransformDirection(arrowSpeed);
        Destroy(gameObject,lifeTime);
    }

    public void OnCollisionEnter(Collision other)
    {
        // Hits on the player or on trigger colliders are ignored, and the arrow keeps flying.
        if(other.gameObject!=Singleton<Player>.Instance.gameObject && !other.collider.isTrigger)
        {
            if(other.gameObject.GetComponent<NotPenetratable>()==null)
            {
                body.isKinematic=true;
                transform.SetParent(other.transform);
                IDamagable damagable=other.gameObject.GetComponent<IDamagable>();
                if (damagable!=null)
                {
                    damagable.Damage(damage,parent.transform,DamageInfo.DamageType.Physical, parent.GetComponentInParent<TacticalAI.TargetScript>());
                    Destroy(gameObject);
                }
            }
            // Removing only this component ends all further collision handling, so a stuck arrow
            // stays behind as a plain object.
            Destroy(this);
        }
    }

    public void FixedUpdate()
    {
        if (body.isKinematic==true)
        {
            return;
        }
        transform.LookAt(transform.position + transform.forward);
    }
}
