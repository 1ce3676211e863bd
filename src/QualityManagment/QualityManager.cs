/*
 * Keeps graphics settings in PlayerPrefs behind static properties: a custom graphics level, the
 * Unity quality level, a resolution ratio and a decoration drawing distance. An unset level is
 * seeded from device memory on first read, and the resolution default comes from screen width.
 * Setting GraphicsLevel broadcasts the new level to every active QualityChangeHandler, while
 * GraphicsQuality is applied through QualitySettings. The component itself only reapplies the
 * stored quality when it is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace QualityManagment
{
   [ExecuteInEditMode]
   public class QualityManager : MonoBehaviour
   {
      private static readonly string graphicsQualityPrefName = "EG_UnityQualityGraphicsLevel";
      private static readonly string graphicsLevelPrefName = "EG_GraphicsQualityLevel";
      private static readonly string graphicsRenderPrefName = "EG_GraphicsRender";

      private static readonly string resolutionRatio = "EG_ResolutionRatio";
      private static readonly string decorationDrawingDistance = "EG_DecorationDrawingDistance";
      private static readonly float defaultDecorationDrawingDistance = 50f;
      
      /// <summary>
      /// Ordered thresholds in megabytes. The first entry whose key is at least the device memory
      /// gives the level, so 3000 MB gives 3 and 8000 MB gives 4. The int.MaxValue entry ensures
      /// Find always matches.
      /// </summary>
      private static readonly List<KeyValuePair<int, int>> defaultGraphicsLevelByRAM = new List<KeyValuePair<int, int>>
      {
         new KeyValuePair<int, int>(512, 0),
         new KeyValuePair<int, int>(1536, 1),
         new KeyValuePair<int, int>(2048, 2),
         new KeyValuePair<int, int>(4096, 3),
         new KeyValuePair<int, int>(int.MaxValue, 4),
      };

      /// <summary>
      /// Uses the same lookup for the Unity quality level: 1500 MB gives 1 and 3000 MB gives 3.
      /// </summary>
      private static readonly List<KeyValuePair<int, int>> defaultQualityLevelByRAM = new List<KeyValuePair<int, int>>
      {
         new KeyValuePair<int, int>(512, 0),
         new KeyValuePair<int, int>(1536, 1),
         new KeyValuePair<int, int>(2048, 2),
         new KeyValuePair<int, int>(int.MaxValue, 3),
      };
      
      /// <summary>
      /// Screen-width thresholds for the default resolution ratio: a width of 800 gives 0.55, and a
      /// width of 1000 gives 0.65.
      /// </summary>
      private static readonly  List<KeyValuePair<int, float>> resolutions = new List<KeyValuePair<int, float>>
      {
         new KeyValuePair<int, float>(900, 0.55f),
         new KeyValuePair<int, float>(1080, 0.65f),
         new KeyValuePair<int, float>(int.MaxValue, 0.65f),
      };

      /// <summary>
      /// -1 means not yet computed. Outside the editor, the first read stores the value for the
      /// rest of the session.
      /// </summary>
      private static float thisDeviceResolution = -1f;
      private static bool resoulutionRatioIsDirty = true;
      private static float resolutionRatioValue = 1f;

      private static float ThisDeviceResolution
      {
         get
         {
            if (Application.isEditor) return 1.0f;
            if (thisDeviceResolution < 0)
            {
               int scrResolution = Screen.width;
               thisDeviceResolution = resolutions.Find(x => x.Key >= scrResolution).Value;
               Debug.Log("Resolution " + scrResolution + " " + thisDeviceResolution);
            }


            return thisDeviceResolution;
         }
      }

      public static float ResolutionRatio
      {
         get
         {
            if (!resoulutionRatioIsDirty) return resolutionRatioValue;
            resolutionRatioValue = PlayerPrefs.GetFloat(resolutionRatio, ThisDeviceResolution);
            return resolutionRatioValue;
         }
         set
         {
            // The value is stored clamped to the range 0.2 to 1.0, so 1.5 is saved as 1.0.
            PlayerPrefs.SetFloat(resolutionRatio, Mathf.Clamp(value, MinResoultionScaler, MaxResoulutionScaler));
            resoulutionRatioIsDirty = true;
         }
      }

      private static float MinResoultionScaler => 0.2f;
      private static float MaxResoulutionScaler => 1.0f;
      /// <summary>
      /// Maps a ratio in the range 0.2 to 1.0 onto 0 to 1, so 0.6 becomes 0.5.
      /// InverseGetResolutionRatio maps 0.5 back to 0.6.
      /// </summary>
      public static float GetResolutionRatio(float original)
      {
         return (original - MinResoultionScaler) / (MaxResoulutionScaler - MinResoultionScaler);
      }
      
      public static float InverseGetResolutionRatio(float original)
      {
         return (original*(MaxResoulutionScaler - MinResoultionScaler)) + MinResoultionScaler;
      }

      private static int DefaultGraphics
      {
         get
         {
           return defaultGraphicsLevelByRAM.Find(x => x.Key >= SystemInfo.systemMemorySize).Value;
         }
      }

      private static int DefaultQuality
      {
        get
        {
          return defaultQualityLevelByRAM.Find(x => x.Key >= SystemInfo.systemMemorySize).Value;
        }
      }

      public static RenderingPath RenderPath
      {
         get
         {
            return RenderingPath.Forward;
         }
         set
         {
            PlayerPrefs.SetInt(graphicsRenderPrefName, (int) value);
         }
      }

      private void OnEnable()
      {
        // Reading GraphicsQuality may first seed the memory-based default and apply it with
        // expensive changes.
        QualitySettings.SetQualityLevel(GraphicsQuality, applyExpensiveChanges: false);
      }

      public static int GraphicsLevel
      {
         get
         {
            // The first read stores the memory-based default and broadcasts it, so handlers show
            // the same level that the getter returns.
            if (!PlayerPrefs.HasKey(graphicsLevelPrefName))
            {
               PlayerPrefs.SetInt(graphicsLevelPrefName, DefaultGraphics);
               ChangeGraphicsLevel(DefaultGraphics);
            }

            return PlayerPrefs.GetInt(graphicsLevelPrefName);
         }
         set
         {
            // Reading GraphicsLevel here can seed the default first. An unchanged value skips both
            // the save and the broadcast.
            if (value == GraphicsLevel) return;
             PlayerPrefs.SetInt(graphicsLevelPrefName, value);
            ChangeGraphicsLevel(value);
         }
      }
      
      public static float DecorationDrawingDistance
      {
         get
         {
            return PlayerPrefs.GetFloat(decorationDrawingDistance, defaultDecorationDrawingDistance);
         }
         set
         {
            PlayerPrefs.SetFloat(decorationDrawingDistance, value);
         }
      }

      private static void ChangeGraphicsLevel(int value)
      {
         // FindObjectsOfType returns only active objects, so a handler enabled later picks up the
         // level in its own OnEnable.
         var graphicsLevelManager = FindObjectsOfType<QualityChangeHandler>();
         foreach (var manager in graphicsLevelManager)
         {
            manager.ChangeQuality(value);
         }
      }

      public static int GraphicsQuality
      {
         get
         {
            if (!PlayerPrefs.HasKey(graphicsQualityPrefName))
            {
               PlayerPrefs.SetInt(graphicsQualityPrefName, DefaultQuality);
               QualitySettings.SetQualityLevel(DefaultQuality, true);
            }
            
            
            return PlayerPrefs.GetInt(graphicsQualityPrefName);
         }
         set
         {
            // Rejects an index outside the project's quality levels, logging it without storing
            // anything.
            if (value < 0 || value >= QualitySettings.names.Length)
            {
               Debug.LogError("Wrong quality index " + value);
               return;
            }
            // Applied with expensive changes, unlike the call in OnEnable, which skips them.
            QualitySettings.SetQualityLevel(value, true);
            PlayerPrefs.SetInt(graphicsQualityPrefName, value);
         }
      }
   }
}
