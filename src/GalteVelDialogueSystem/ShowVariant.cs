/*
 * Exit action that runs on node entry. It finds a dialogue window and invokes one of the window's
 * methods marked with ShowVariantMethodAttribute, passing the author statement if there is one,
 * the variant statement and a callback. The callback sets wasSelected, which makes IsReady true
 * and lets the owning DialogueNodeExit release its transitions. If the window method returns an
 * Action<bool>, it is kept and invoked on exit with whether this variant was chosen. When the
 * variant has no author, Initialize fills in the owner's default variant author, and that choice
 * decides between the two- and three-parameter method shapes.
 */
using UnityEngine;
using GalteVel;
using GalteVelReflectionUtility;
using UnityEngine.Events;

namespace GalteVelDialogueSystem
{
    public class ShowVariant : DialogueExitAction, IOnEnterHandler, IOnExitHandler, IInitializableStateMachineObject
    {


        /// <summary>
        /// Optional. When it is empty or has no descriptor and the owner is a DialogueStateMachine,
        /// the owner's SelectedWindow is used instead.
        /// </summary>
        [SerializeField] private DialogueWindowTypeReference windowType;
        [SerializeField] private DialogueStatement authorStatement;
        [SerializeField] private DialogueStatement statement;
        public DialogueStatement Statement
        {
            get
            {
                return statement;
            }
        }

        /// <summary>
        /// Holds what the window method returned if that is an Action&lt;bool&gt;; otherwise it is
        /// null and exit does nothing.
        /// </summary>
        private System.Action<bool> deleteAction;

        private bool wasSelected;

        public override bool IsReady
        {
            get
            {
                return wasSelected; 
            }
        }
        public void OnEnter(Transition transition)
        {
            // Reset on each entry, so a selection from an earlier visit does not make the exit
            // ready again.
            wasSelected = false;
            DialogueWindow dialogWindow = null;
            //Check if there is any window reference type is specified
            if (Owner is DialogueStateMachine
                && (windowType == null || windowType.Descriptor == null))
            {   //If window type is not specified use selected window
                dialogWindow = (Owner as DialogueStateMachine).SelectedWindow;
            }
            else
            {
                //Find window of specified window type
                dialogWindow = DialogueWindowsManager.Instance.GetDialogueWindow(windowType.Descriptor.Type);
            }
            // With no window or no statement the method returns without showing anything, and
            // wasSelected stays false.
            if (dialogWindow == null)
            {
                Debug.LogError("No window to show variant");
                return;
            }
            if (Statement == null)
            {
                return;
            }
            //Get reflection information about window
            TypeDescriptor type = ReflectionUtility.GetDescriptor(dialogWindow.GetType());
            bool foundMatch = false;
            for (int i = 0; i < type.MethodsInfo.MethodsCount; i++)
            {
                //Iterate thorugh all methods in window
                MethodDescriptor method = type.MethodsInfo.GetMethodDescriptor(i);
                //Get if method is marked with ShowVariantMethodAttribute
                if (method.AttributesInfo.HasAttribute<ShowVariantMethodAttribute>(true))
                {
                    //Get if method has proper signature
                    if (authorStatement == null && method.ParametersCount != 2 ||
                        authorStatement != null && method.ParametersCount != 3)
                    {
                        continue;
                    }
                    if (authorStatement == null)
                    {
                        //Get if method has proper parameters
                        if (method.GetParameterInfo(0).ParameterType.IsAssignableFrom(Statement.GetType()) &&
                            method.GetParameterInfo(1).ParameterType == typeof(UnityAction))
                        {
                            //Construct parameters for method
                            object[] parameters = new object[2] { Statement, new UnityAction(() => wasSelected = true) };
                            //Use method and get action to remove created variant
                            deleteAction = method.Info.Invoke(dialogWindow, parameters) as System.Action<bool>;
                            foundMatch = true;
                            return;
                        }
                        else
                        {
                            // A marked method with the right count but wrong parameter types only
                            // logs, and the search moves on to the next marked method.
                            Debug.LogError("No matching display method for statement variant of type " + Statement.GetType().Name +
                                " in window of type" + dialogWindow.GetType().Name);
                        }
                    }
                    else if (authorStatement != null)
                    {
                        if (method.GetParameterInfo(0).ParameterType.IsAssignableFrom(authorStatement.GetType()) &&
                            method.GetParameterInfo(1).ParameterType.IsAssignableFrom(Statement.GetType()) &&
                            method.GetParameterInfo(2).ParameterType == typeof(UnityAction))
                        {
                            //Construct parameters for method
                            object[] parameters = new object[3] { authorStatement, 
                                Statement, new UnityAction(() => wasSelected = true) };
                            //Use method and get action to remove created variant
                            deleteAction = method.Info.Invoke(dialogWindow, parameters) as System.Action<bool>;
                            foundMatch = true;
                            return;
                        }
                        else
                        {
                            Debug.LogError("No matching display method for statement variant of type " + authorStatement.GetType().Name +
                                Statement.GetType().Name +
                                " in window of type" + dialogWindow.GetType().Name);

                        }
                    }
                    if (!foundMatch)
                    {
                        Debug.LogError("Not found matching method for dialogue statement");
                    }
                }

            }
        }



        public void OnExit(Transition transition)
        {
            if (deleteAction != null)
            {
                deleteAction.Invoke(wasSelected);
            }
            deleteAction = null;
        }

        public void Initialize()
        {
            // Runs only when no author was assigned, so an explicitly chosen author is kept.
            if (authorStatement == null)
            {
                authorStatement = (Owner as DialogueStateMachine).DefaultVariantAuthor;
            }
        }
    }
}
