/*
 * Holds one news page. SetData keeps the announcement's id, title and button caption for the
 * owning dialog to read, and puts the image and details text on screen. ToggleDetails swaps
 * between image and details, and CleanUp destroys the downloaded texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModuleDialogNewsItem : MonoBehaviour
{
    public string id { get; private set; }
    public string btnTitle { get; private set; }
    public string title { get; private set; }

    public RectTransform rectTransform;

    public RawImage imgNews;
    public Text txtDetails;

    public GameObject details;

    public void SetData(Texture bgImage, string details, string id, string title, string btnTitle)
    {
        this.id = id;
        this.title = title;
        this.btnTitle = btnTitle;
        imgNews.texture = bgImage;
        txtDetails.text = details;
    }

    public void CleanUp()
    {
        Destroy(imgNews.texture);
        txtDetails.text = string.Empty;
    }

    public void ToggleDetails(bool showDetails)
    {
        imgNews.gameObject.SetActive(!showDetails);
        details.SetActive(showDetails);
    }
}
