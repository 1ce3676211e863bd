using System.Collections.Generic;
using UnityEngine;

namespace QuestSystem
{
    /// <summary>
    /// Маркер. Компонент, с которым можно взаимодействовать из конечных машин через действия.
    /// </summary>
    public class Tag : MonoBehaviour
    {
        /// <summary>
        /// Key in the shared registry; must stay the same while the object is alive or removal
        /// misses it.
        /// </summary>
        [SerializeField]
        string objectTag;

        /// <summary>
        /// Метка
        /// </summary>
        public string ObjectTag { get { return objectTag; } }

        /// <summary>
        /// Марки
        /// </summary>
        private static Dictionary<string, List<Tag>> tags = new Dictionary<string, List<Tag>>();

        void Start()
        {
            List<Tag> tagList = null;
            // The first tag with a given name creates its list.
            if (!tags.TryGetValue(objectTag, out tagList))
            {
                tagList = new List<Tag>();
                tags.Add(objectTag, tagList);
            }
            tagList.Add(this);
        }

        void OnDestroy()
        {
            RemoveFromTagsList();
        }

        /// <summary>
        /// Удалить из списка Tag'ов
        /// </summary>
        void RemoveFromTagsList()
        {
            List<Tag> tagList = null;
            if (!tags.TryGetValue(objectTag, out tagList))
            {
                return;
            }
            if (tagList != null)
            {
                tagList.Remove(this);
                if (tagList.Count == 0)
                {
                    // Empty lists are removed so the count lookup and object lookup return 0 and
                    // null.
                    tags.Remove(objectTag);
                }
            }
        }

        /// <summary>
        /// Получить объект с заданной меткой
        /// </summary>
        /// <param name="tag">Название метки</param>
        /// <returns>Возвращает первый найденный объект</returns>
        public static GameObject GetObjectByTag(string tag)
        {
            List<Tag> tagList = null;
            if (!tags.TryGetValue(tag, out tagList))
            {
                return null;
            }
            if (tagList.Count == 0)
            {
                return null;
            }
            // Returns the earliest registered tag, in Start order.
            return tagList[0].gameObject;
        }

        /// <summary>
        /// Получить количество объектов с заданной меткой
        /// </summary>
        /// <param name="tag">Название метки</param>
        /// <returns></returns>
        public static int GetObjectsWithTagCount(string tag)
        {
            List<Tag> tagList = null;
            if (!tags.TryGetValue(tag, out tagList))
            {
                return 0;
            }

            return tagList.Count;
        }

        /// <summary>
        /// Удалить объект с марками
        /// </summary>
        public void Delete()
        {
            // Removed from the registry right away, since Destroy finishes only at frame end.
            Destroy(this);
            RemoveFromTagsList();
        }
    }
}
