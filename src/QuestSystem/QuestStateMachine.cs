/*
 * A state machine asset for a quest, holding its id, localized name and description, milestones
 * listed as open sub-tasks, the scenes it updates on and related achievements. PlayerQuestsHolder
 * clones it for runtime use and filters updates with ShouldUpdateOnTheScene. Clone copies the id,
 * so an asset and its clones match by QuestId.
 */
using System.Collections.Generic;
using System.Linq;
using Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using GalteVel;

namespace QuestSystem
{
    public class QuestStateMachine : StateMachine
    {
        /// <summary>
        /// Starts with one empty milestone. Each milestone is listed by SubQuestParts until its
        /// controlling variable reaches Complete.
        /// </summary>
        [SerializeField]
        private List<QuestSubPart> questsMailstones = new List<QuestSubPart>() { new QuestSubPart() };

        [SerializeField]
        private string questId;

        [SerializeField]
        private LocalizedStringBundle questName;

        [SerializeField]
        private LocalizedStringBundle questDescription;

        [SerializeField]
        private List<SceneReference> scenesToUpdateOn = new List<SceneReference>();

        [SerializeField]
        private List<AchivementData> achivementData;

        public string QuestId { get { return questId; } }

        public LocalizedStringBundle QuestName { get { return questName; } }

        public LocalizedStringBundle QuestDescription { get { return questDescription; } }

        private static readonly string SubPartTag = "SubPart_";

        [System.Serializable]
        public class QuestSubPart
        {
            [ReferenceType(typeof(QuestPartStateVariable))]
            public DatabaseVaribleReference ControlingVariable;

            public List<DatabaseVaribleReference> Variables;

            public LocalizedStringBundle SubPartText = new LocalizedStringBundle();
        }

        /// <summary>
        /// Builds a new list on each read. Each milestone with a set controlling variable that is
        /// not a Complete QuestPartStateVariable yields one bracketed string. That string is the
        /// controlling variable written as %database|variable% followed by SubPartText, with each
        /// placeholder filled by the matching variable in the same form. For example, controlling
        /// variable A|B, text "Find {0}" and variable A|C give [%A|B%Find %A|C%].
        /// </summary>
        public List<string> SubQuestParts
        {
            get
            {
                var list = new List<string>();

                foreach (var subPart in questsMailstones)
                {
                    if (subPart != null && subPart.ControlingVariable != null && subPart.ControlingVariable.IsSet)
                    {
                        var stateVariable = subPart.ControlingVariable.Variable as QuestPartStateVariable;
                        if (stateVariable == null || stateVariable.State != QuestPartState.Complete)
                        {
                            var arguments = subPart.Variables.ConvertAll(x => "%" + x.Database.Id + "|" + x.Id + "%").ToArray();
                            var textToFormat = "[%" + subPart.ControlingVariable.Database.Id + "|" + subPart.ControlingVariable.Id + "%" + (string)subPart.SubPartText + "]";
                            string formattedText = string.Format(textToFormat, arguments);

                            list.Add(formattedText);
                        }
                    }
                }

                return list;
            }
        }

        List<QuestSubPart> QuestSubParts { get { return questsMailstones; } }

        /// <summary>
        /// Достижения, которые можно получить проходя квест
        /// </summary>
        public List<AchivementData> AchivementData { get { return achivementData; } }


        /// <summary>
        /// Должен ли квест обновляться на данной сцене
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        public bool ShouldUpdateOnTheScene(Scene scene)
        {
            return scenesToUpdateOn.Count == 0 || scenesToUpdateOn.Find(x => x.ScenePath == scene.path) != null;
        }

        /// <summary>
        /// Gives a new quest the first free id of the form "Quest N" among quests in the Resources
        /// Quests folder, counting up from 0. With Quest 0 and Quest 2 present, the result is Quest
        /// 1.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            System.GC.Collect();

            var quests = Resources.LoadAll<QuestStateMachine>("Quests");
            int index = 0;
            while (System.Array.Find(quests, x => x.questId == "Quest " + index) != null)
            {
                index++;
            }
            var dialogueIdToBeSet = "Quest " + index;
            questId = dialogueIdToBeSet;
        }

        /// <summary>
        /// The clone keeps the same questId, which PlayerQuestsHolder relies on when matching
        /// assets and clones by id.
        /// </summary>
        public override StateMachine Clone(GameObject owner)
        {
            var clone = (base.Clone(owner) as QuestStateMachine);
            clone.questName = questName;
            clone.questId = questId;
            clone.questDescription = questDescription;
            return clone;
        }
    }
}
