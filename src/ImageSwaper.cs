/*
 * On start, gives its Image the next sprite in a fixed list, using a counter kept on DataManager
 * so each new appearance shows the following sprite; splash and loading images keep separate
 * counters, chosen by _isSplash.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSwaper : MonoBehaviour
{
    

    [SerializeField]
    Sprite[] sprites;


    DataManager dataManager;
    Image image;
    public bool _isSplash;
    private void Start()
    {
        dataManager = DataManager.instance;
        image = GetComponent<Image>();
        SetSprite();
    }

    void SetSprite()
    {
        if (_isSplash)
        {
            // Wraps before use: with three sprites, a stored 3 becomes 0, sprite 0 is shown and 1
            // is stored.
            if (dataManager.splashImageIndex >= sprites.Length)
            {
                dataManager.splashImageIndex = 0;
            }

            image.sprite = sprites[dataManager.splashImageIndex];
            dataManager.splashImageIndex++;
        }
        else 
        {
            if (dataManager.loadingImageIndex >= sprites.Length)
            {
                dataManager.loadingImageIndex = 0;
            }

            image.sprite = sprites[dataManager.loadingImageIndex];
            dataManager.loadingImageIndex++;
        }
    }
}
