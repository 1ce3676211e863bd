/*
 * State machine for one dialogue. On initialization it creates two hidden default author
 * variables, a root layers group holding a dialogue actions layer and an event layer, and a root
 * dialogue variables group. It also picks a dialogue ID not used by any dialogue loaded from
 * Resources under "Dialogues". The default authors are excluded from collection and from in-place
 * variables, and they are remapped to their copies when this machine is built from an original.
 * SelectedWindow is runtime state that ShowVariant falls back to when it names no window type.
 */
using System;
using UnityEngine;
using GalteVel;

namespace GalteVelDialogueSystem
{
    public class DialogueStateMachine : StateMachine
    {
        /// <summary>
        /// Not serialized, so it only holds a window assigned at runtime; ShowVariant reads it when
        /// the variant has no window type.
        /// </summary>
        private DialogueWindow selectedWindow;

        [SerializeField]
        private string dialogueID;

        public string DialogueID
        {
            get
            {
                return dialogueID;
            }
        }

        public DialogueWindow SelectedWindow
        {
            get
            {
                return selectedWindow;
            }
            set
            {
                this.selectedWindow = value;
            }
        }

        /// <summary>
        /// Hidden in the inspector; ShowVariant.Initialize copies DefaultVariantAuthor into any
        /// variant that has no author.
        /// </summary>
        [SerializeField, HideInInspector]
        private DialogueTextStatement defaultStatementAuthor;
        [SerializeField, HideInInspector]
        private DialogueTextStatement defaultVariantAuthor;

        public DialogueTextStatement DefaultVariantAuthor
        {
            get
            {
                return defaultVariantAuthor;
            }
        }

        public DialogueTextStatement DefaultStatementAuthor
        {
            get
            {
                return defaultStatementAuthor;
            }
        }

        protected override void Initialize()
        {

            //Create variable for default statement author
            defaultStatementAuthor = CreateStateMachineObject<DialogueTextStatement>();
            //Edit variable name to be more readable
            defaultStatementAuthor.VariableName = "Default statement author";

            //Create variable for default variants author
            defaultVariantAuthor = CreateStateMachineObject<DialogueTextStatement>();
            //Edit variable name to be more readable
            defaultVariantAuthor.VariableName = "Default variant author";

            //Get all available variables
            GetAllVariables();

            //Create layers group
            layersGroup = CreateStateMachineObject<LayersGroup>();
            //Set name for group
            layersGroup.GroupName = "Root";

            //Create actions layer
            ActionsLayer layer = layersGroup.CreateSubObject<DialogueLayer>();
            layer.LayerName = "Actions layer";

            //Create event layer
            EventLayer eventLayer = layersGroup.CreateSubObject<EventLayer>();
            eventLayer.LayerName = "Event layer";

            //Create variables group
            variablesGroup = CreateStateMachineObject<DialogueSystemVariablesGroup>();
            //Set name for group
            variablesGroup.GroupName = "Root";
            //Collect garbage
            GC.Collect();

            // Picks the lowest free index: if "Dialogue 0" and "Dialogue 2" are loaded, index 0 is
            // taken and 1 is free, so the ID becomes "Dialogue 1".
            DialogueStateMachine[] dialogues = Resources.LoadAll<DialogueStateMachine>("Dialogues");
            int index = 0;
            while(true)
            {
                string dialogueIdToBeSet = "Dialogue " + index;
                if(Array.Find<DialogueStateMachine>(dialogues, x => x.dialogueID == dialogueIdToBeSet) == null)
                {
                    break;
                }
                index++;
            }
            dialogueID = "Dialogue " + index;
        }

        public override bool IsNotCollectable(StateMachineObject obj)
        {
            return base.IsNotCollectable(obj) || obj == defaultVariantAuthor || obj == defaultStatementAuthor;
        }

        public override bool IsInPlaceVariable(Variable variable)
        {
            // The default authors are not reported as in-place variables, whatever the base rule
            // says.
            return base.IsInPlaceVariable(variable) && variable != defaultStatementAuthor && variable != defaultVariantAuthor;
        }

        protected override void TrySetAsStateMachineVariable(Variable variable, StateMachine original, Variable created)
        {
            base.TrySetAsStateMachineVariable(variable, original, created);
            // When this machine is built from original, a variable that was one of the original's
            // default authors maps to its created copy, so the copy refers to its own authors
            // rather than the original's.
            if(variable == (original as DialogueStateMachine).defaultVariantAuthor)
            {
                this.defaultVariantAuthor = created as DialogueTextStatement;
            }
            else if (variable == (original as DialogueStateMachine).defaultStatementAuthor)
            {
                this.defaultStatementAuthor = created as DialogueTextStatement;
            }
        }

    }
}
