/*
 * Maps each graphics level to an event list, indexed by level. Switching levels sends false to
 * every entry and then true to the entry for the new level. The component also runs in edit mode,
 * and it applies the level stored in QualityManager whenever it is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace QualityManagment
{
   [System.Serializable]
   public class QualityLevelEvent : UnityEvent<bool>
   {
   }

   [System.Serializable]
   public class QualityLevelChangeHandler
   {
      [SerializeField]
      private QualityLevelEvent onChanged;
      
      public QualityLevelEvent OnChanged => this.onChanged;
   }

   [ExecuteInEditMode]
   public class QualityChangeHandler : MonoBehaviour
   {
      [SerializeField]
      private List<QualityLevelChangeHandler> onQualityChanged = new List<QualityLevelChangeHandler>();

      /// <summary>
      /// Sets each persistent listener to EditorAndRuntime, so the events also fire when
      /// ChangeQuality runs outside Play mode.
      /// </summary>
      private void OnValidate()
      {
        for (int i = 0; i < onQualityChanged.Count; i++)
        {
           var eventList = onQualityChanged[i].OnChanged;
           for (var j = 0; j < eventList.GetPersistentEventCount(); j++)
           {
             eventList.SetPersistentListenerState(j, UnityEventCallState.EditorAndRuntime);
           }
        }
         
      }

      public void ChangeQuality(int level)
      {
         // An empty list returns early, because the clamp below would otherwise give -1.
         if (onQualityChanged.Count == 0)
            return;

         for (int i = 0; i < onQualityChanged.Count; i++)
         {
            if (onQualityChanged[i] != null)
               onQualityChanged[i].OnChanged.Invoke(false);
         }

         // A level outside the list picks the nearest end. With three entries, level 5 activates
         // entry 2 and level -1 activates entry 0.
         level = Mathf.Clamp(level,0, onQualityChanged.Count-1);
         var target = onQualityChanged[level];
         if (target != null)
            target.OnChanged.Invoke(true);
      }

      private void OnEnable()
      {
        ChangeQuality(QualityManager.GraphicsLevel);
      }
   }
}
