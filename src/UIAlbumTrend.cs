/*
 * One album tile for a trend. ShowTrend looks the trend up in the data manager and picks a
 * variation. A variation that was never used gets a gray placeholder with the trend literal;
 * otherwise a coroutine loads the saved photo texture and wraps it in a sprite. _updatedSprite
 * marks sprites created here, so HideTrend and OnDestroy destroy only those and not sprites copied
 * from another tile. HideTrend also asks the save-data manager to unload the variation's texture
 * and then clears the variation.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using MelroTia.UI;

public class UIAlbumTrend : MonoBehaviour
{
    [SerializeField] private UICommonTrendingPanelTrend trend;
    [SerializeField] public Image image;

    public DB.TrendVariation trendVariation;
    public DB.TrendData trendData;

    private bool _updatedSprite = false;
    private System.Action<UIAlbumTrend> onClickPhoto;

    private void OnDestroy()
    {
        // Sprites made with Sprite.Create are destroyed here when the tile goes away; sprites
        // copied from another tile are left alone.
        if (_updatedSprite && image != null && image.sprite != null)
        {
            Destroy(image.sprite);
        }
    }

    public bool ShowTrend(TrendName trendName, System.Action<UIAlbumTrend> _onClickPhoto)
    {
        onClickPhoto = _onClickPhoto;
        image.enabled = false;
        trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trendName);
        trendVariation = trendData.GetVariation();
        // The return value tells the caller whether a photo exists; UIAlbumTrendSection counts the
        // true results.
        bool useImages = trendVariation.num_used != 0;
        if (!useImages)
        {
            trend.SetCustomTrend(trendData, TrendPopularity.None, "#" + trendData.GetTrendLiteral());
            image.sprite = null;
            image.color = Color.gray;
            image.enabled = true;
            return useImages;
        }

        trend.SetCustomTrend(trendData, trendVariation.best_popularity_used);
        image.sprite = null;
        image.color = Color.gray;
        StartCoroutine(cLoadImage(trendVariation));
        return useImages;
    }

    public void ShowTrend(UIAlbumTrend originalTrend)
    {
        // The sprite reference is copied without setting _updatedSprite, so destroying this tile
        // does not destroy the other tile's sprite.
        trend.SetCustomTrend(originalTrend.trendData, originalTrend.trendVariation.best_popularity_used);
        image.sprite = originalTrend.image.sprite;
        image.color = Color.white;
        image.enabled = true;
    }

    public void OnClick()
    {
        // Clicks on tiles whose variation was never used do nothing.
        if (trendVariation.num_used > 0 && onClickPhoto != null)
        {
            onClickPhoto(this);
        }
    }

    public void HideTrend()
    {
        image.enabled = false;
        if (image.sprite != null)
        {
            if (_updatedSprite)
            {
                Destroy(image.sprite);
                _updatedSprite = false;
            }
            image.sprite = null;
        }

        if (trendVariation != null)
        {
            ManagerSingleton<MelroTia.SavedataSystem.Internal.SaveGamedataManagerBase>.get.UnloadTexture(
                MelroTia.GameManager.GameId, trendVariation.image_section, trendVariation.image_id);
            trendVariation = null;
        }
    }

    private IEnumerator cLoadImage(DB.TrendVariation variation)
    {
        // Waits one frame with the gray placeholder showing, then switches the color to white so
        // the loaded sprite is drawn untinted.
        yield return null;
        image.color = Color.white;

        LoadTexture(variation.image_section, variation.image_id, texture =>
        {
            image.sprite = GetPostImageSprite(texture);
            image.enabled = true;
            _updatedSprite = true;
        });
    }

    private void LoadTexture(string section, string id, System.Action<Texture2D> onComplete)
    {
        ManagerSingleton<MelroTia.SavedataSystem.Internal.SaveGamedataManagerBase>.get.LoadTexture(
            MelroTia.GameManager.GameId, section, id, onComplete);
    }

    private static Sprite GetPostImageSprite(Texture2D image)
    {
        // A missing texture gives a null sprite, so the image shows no picture.
        if (image == null)
        {
            return null;
        }

        // Uses the whole texture with a center pivot, 100 pixels per unit, an extrude of 1 and a
        // tight mesh.
        return Sprite.Create(
            image,
            new Rect(0, 0, image.width, image.height),
            new Vector2(0.5f, 0.5f),
            100,
            1,
            SpriteMeshType.Tight
        );
    }
}
