/*
 * Shows an equipment item's name and effect by id. Each Awake makes that dialog the static
 * instance, and SetPreview is ignored until one exists.
 */
using UnityEngine;

public class PreviewDialog : MonoBehaviour {

    static PreviewDialog instance;

    public tk2dTextMesh nameText;
    public Transform previewPoint;

    GameObject previewEffect;

    void Awake()
    {
        instance = this;
    }

    public static void SetPreview(int equipmentId)
    {
        if (instance == null)
            return;

        instance.ShowPreview(GameSettings.Equipments[equipmentId]);
    }

    void ShowPreview(GameSettings.Equipment equipment)
    {
        nameText.text = equipment.name;

        // The previous effect is recycled before spawning the next, and an item without
        // effectPrefab leaves none shown.
        if (previewEffect != null)
        {
            previewEffect.Recycle();
            previewEffect = null;
        }

        if (equipment.effectPrefab != null)
        {
            previewEffect = equipment.effectPrefab.Spawn(previewPoint, previewPoint.position, Quaternion.identity);
        }
    }
}
