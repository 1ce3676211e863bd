/*
 * Spawns a spent-shell prefab at an eject point and throws it with physics: the shell starts with
 * the carrying CharacterController's velocity, gets an impulse along the point's forward axis and,
 * if spin is set, a random torque. Init must receive the controller before Eject runs, since Eject
 * reads its velocity.
 */
using System;
using UnityEngine;

[Serializable]
public class AmmoShell
{
    [SerializeField] GameObject prefab;
    [SerializeField] Transform ejectSpawnPoint;
    [SerializeField] float ejectPower = 0.2f;
    [SerializeField] float ejectSpin;

    private CharacterController m_CharacterController;

    public void Init(CharacterController controller)
    {
        m_CharacterController = controller;
    }
        
    public void Eject()
    {
        // A missing prefab or spawn point turns ejection into a silent no-op.
        if(prefab == null || ejectSpawnPoint == null)
        {
            return;
        }
        var _tempObject = UnityEngine.Object.Instantiate(prefab);
        _tempObject.transform.position = ejectSpawnPoint.position;
            
        var rigidbody = _tempObject.GetComponent<Rigidbody>();
        if (rigidbody!= null)
        {
            rigidbody.velocity = m_CharacterController.velocity;
            rigidbody.AddForce(ejectSpawnPoint.transform.forward * ejectPower, ForceMode.Impulse);

            if (ejectSpin > 0)
            {
                // Random.value above 0.5 flips the torque sign about half the time; each Euler
                // component of a random rotation lies in 0–360, so a spin of 0.01 gives up to 3.6
                // per axis.
                if (UnityEngine.Random.value > 0.5f)
                {
                    rigidbody.AddRelativeTorque(-(UnityEngine.Random.rotation.eulerAngles * ejectSpin));
                }
                else
                {
                    rigidbody.AddRelativeTorque(UnityEngine.Random.rotation.eulerAngles * ejectSpin);
                }
            }
        }
        else
        {
            Debug.LogError("[AmmoShell] null Rigidbody on ammo prefab");
        }
    }
}
