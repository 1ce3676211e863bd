/*
 * A menu button that, when clicked, sets either the graphics level or the Unity quality level in
 * QualityManager to its variant. Every frame it recolors its child label to show whether that
 * variant is the current one. isQuality picks which setting both the click and the highlight use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QualityManagment
{
   public class GraphicsSwitcher : MonoBehaviour
   {
      [SerializeField]
      private int variant;
      [SerializeField]
      private bool isQuality;
      [SerializeField]
      private Color normalColor = Color.white;
      [SerializeField]
      private Color selectedColor = Color.red;
      
      private Text text;

      private void Start()
      {
         Button currButton = GetComponent<Button>();
         this.text = GetComponentInChildren<Text>();
         // The cast gives the conditional expression a delegate type, which two bare method groups
         // lack.
         currButton.onClick.AddListener(isQuality ? SwitchQuality : (UnityEngine.Events.UnityAction)SwitchGraphicsLevel);
      }

      public void SwitchGraphicsLevel()
      {
         QualityManager.GraphicsLevel = variant;
      }
      
      public void SwitchQuality()
      {
         QualityManager.GraphicsQuality = variant;
      }

      private void Update()
      {
         bool isCurr = (isQuality ? QualityManager.GraphicsQuality : QualityManager.GraphicsLevel) == variant;
         text.color = isCurr ? selectedColor : normalColor;
      }


   }
}
