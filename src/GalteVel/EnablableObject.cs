using System.Collections.Generic;
using UnityEngine;

namespace GalteVel
{
    /// <summary>
    /// Lets quest actions turn an object on or off by its key. It registers itself when it wakes,
    /// so it sits on an object active at start; the object it switches may be another one.
    /// </summary>
    public class EnablableObject : MonoBehaviour
    {
        static readonly Dictionary<string, List<EnablableObject>> objects = new Dictionary<string, List<EnablableObject>>();

        [SerializeField]
        string key;

        [SerializeField]
        GameObject target;

        public static void SetObjectState(string key, bool state)
        {
            List<EnablableObject> list;
            if (key == null || !objects.TryGetValue(key, out list))
            {
                return;
            }
            list.RemoveAll(x => x == null);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Target.SetActive(state);
            }
        }

        GameObject Target
        {
            get
            {
                return target != null ? target : gameObject;
            }
        }

        void Awake()
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            List<EnablableObject> list;
            if (!objects.TryGetValue(key, out list))
            {
                list = new List<EnablableObject>();
                objects.Add(key, list);
            }
            list.Add(this);
        }

        void OnDestroy()
        {
            List<EnablableObject> list;
            if (key != null && objects.TryGetValue(key, out list))
            {
                list.Remove(this);
            }
        }
    }
}
