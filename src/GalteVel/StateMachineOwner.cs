/*
 * Runs a private clone of a state machine blueprint on its GameObject. It restores the last saved
 * state name on start and stores the current one when the game saves. Start waits for the item
 * database and for scene loading, hooks the load, save and exit events, then starts the clone and
 * its update loop. OnStateUpdated keeps the state name that SaveState writes.
 */
using System;
using System.Collections;

using UnityEngine;

namespace GalteVel
{
    public class StateMachineOwner : MonoBehaviour, IStateMachineOwner, IStateChangeListener
    {
        [SerializeField]
        string key;

        [SerializeField]
        bool canRunWhileSceneLoading;

        WaitForSecondsRealtime delay;

        [SerializeField]
        StateMachine stateMachineBlueprint;

        public StateMachine RuntimeStateMachine => runtimeStateMachine;

        public StateMachine StateMachine => stateMachineBlueprint;

        /// <summary>
        /// A negative value means update every frame. Zero or more means wait that many real-time
        /// seconds between updates, so 0.5 gives about two updates per second whatever the time
        /// scale.
        /// </summary>
        [SerializeField]
        float updateTime = -1;

        [SerializeField]
        bool forcedStart;

        string state;

        StateMachine runtimeStateMachine;

        /// <summary>
        /// For example, key "door" saves under "state of the machine: door".
        /// </summary>
        string SaveKey => "state of the machine: " + key;

        public void StartStateMachine()
        {
            try
            {
                // Returns early while a clone exists, so calls from OnLoadFinalStage rebuild only
                // after OnGameExit has cleared it.
                if (stateMachineBlueprint == null || runtimeStateMachine != null)
                    return;

                runtimeStateMachine = stateMachineBlueprint.Clone(gameObject);


                if (PlayerSaveManager.HasKey(SaveKey))
                {
                    state = PlayerSaveManager.LoadSave<string>(SaveKey);

                    if (string.IsNullOrEmpty(state))
                        return;

                    // The saved name is matched ordinally against SaveState actions whose node
                    // sits in an ActionsLayer. The first matching ActionNode becomes that layer's
                    // current node, and no match keeps the clone's default.
                    var root = runtimeStateMachine.Find<ActionNode>(x =>
                    x.GetAction(y =>
                    {
                        if (!(y is SaveState saveState))
                            return false;

                        if (!(saveState.ParentNode.ParentLayer is ActionsLayer))
                            return false;

                        return saveState.StateName.Equals(state, StringComparison.Ordinal);
                    }));

                    if (root == null)
                        return;

                    (root.ParentLayer as ActionsLayer).CurrentNode = root;
                }

            }
            catch (Exception)
            {
                // Any exception discards the clone, so the next StartStateMachine call builds a
                // fresh one.
                runtimeStateMachine = null;
            }
        }

        IEnumerator Start()
        {
            while (!Singleton<ItemDatabase>.Instance.Ready)
                yield return null;

            yield return null;

            while (!canRunWhileSceneLoading && SceneLoadManager.Instance.LevelLoading)
                yield return null;

            if (updateTime >= 0)
                delay = new WaitForSecondsRealtime(updateTime);

            EventManager.Instance.OnLoadFinalStage += StartStateMachine;
            EventManager.Instance.OnSaveGame += SaveState;
            EventManager.Instance.OnGameExit += OnGameExit;
            StartStateMachine();
            StartCoroutine(UpdateStateMachine());
        }

        void OnGameExit()
        {
            if (runtimeStateMachine == null)
                return;

            Destroy(runtimeStateMachine);

            runtimeStateMachine = null;
        }

        void SaveState()
        {
            if (string.IsNullOrEmpty(key))
                return;

            if (runtimeStateMachine == null)
                return;

            // state is null until a state update arrives; a null or empty saved name is ignored on
            // load.
            PlayerSaveManager.AddSave(SaveKey, state);
        }

        private void OnDestroy()
        {
            // Unsubscribing keeps the manager's events from calling into this destroyed component.
            EventManager.Instance.OnLoadFinalStage -= StartStateMachine;
            EventManager.Instance.OnSaveGame -= SaveState;
            EventManager.Instance.OnGameExit -= OnGameExit;

            if (runtimeStateMachine != null)
                Destroy(runtimeStateMachine);
        }

        IEnumerator UpdateStateMachine()
        {
            while(!canRunWhileSceneLoading && SceneLoadManager.Instance.LevelLoading)
            {
                yield return null;
            }

            while (true)
            {
                if (RuntimeStateMachine != null)
                    RuntimeStateMachine.Update();

                yield return updateTime < 0 ? null : delay;
            }
        }

        void IStateChangeListener.OnStateUpdated(StateMachine stateMachine, string stateName)
        {
            state = stateName;
        }

    }
}
