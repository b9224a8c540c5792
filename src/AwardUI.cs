using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Скрипт, хранящий параметры награды и отображающий их в соответствующем меню.
/// </summary>
public class AwardUI: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    // NameBase
    [SerializeField]
    private string baseKey;
    /// <summary>
    /// Основное имя награды. (Фактический ключ имеет вид NameBase + "_" + Level)
    /// </summary>
    public string Key { get { return baseKey; } }

    // Init
    /// <summary>
    /// Инициализация текущей награды.
    /// </summary>
    public void Init(int level)
    {
        // Уровень 0 обозначает не открытую награду. Нужно прогрузить соответствующую иконку.
        if(level == 0)
        {
            // Needs an Image on this object. Any other level loads the icon named
            // "{baseKey}_{level}", for example "award_bread_2".
            GetComponent<Image>().sprite = LocalSingletonBehaviour<AwardScreenManager>.I.DisabledAwardSprite;
            // Stopping here keeps the icon lookup from replacing the locked sprite.
            return;
        }

        // Получить иконку награды с помощью менеджера ресурсов.
        GetComponent<Image>().sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetAwardIcon(string.Format("{0}_{1}", baseKey, level));
    }

    // PointerEnter
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Включить сообщение с соответствующей информацией.
        LocalSingletonBehaviour<AwardScreenManager>.I.Show(this);
    }

    // PointerExit
    public void OnPointerExit(PointerEventData eventData)
    {
        // Скрыть сообщение с информацией.
        LocalSingletonBehaviour<AwardScreenManager>.I.Hide();
    }
}
