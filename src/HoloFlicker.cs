/*
 * Drives a holographic wall from Flicker. Full intensity makes it solid, on the HoloWall layer
 * with its NavMeshObstacle enabled. Any lower intensity makes it passable, on HoloPhase with the
 * obstacle off. Once the player is found, a sound plays for each change within 10 units.
 */
using UnityEngine;

public class HoloFlicker : Flicker {
    public string materialName;
    Material material;
    public AudioClip activateSound;
    public AudioClip deactivateSound;
    GameObject player;

    private void Awake() {
        Material[] materials = GetComponent<Renderer>().materials;
        for(int i = 0; i < materials.Length; i++) {
            if(materials[i].name.StartsWith(materialName)) {
                material = materials[i];
                break;
            }
        }
    }

    protected override void SetIntensity(float intensity) {
        bool playAudio = false;
        // The first call only looks the player up and plays no sound. Distance checks begin on the
        // next call.
        if (player == null) {
            player = Utils.Player();
        }
        else {
            float dist = Vector3.Distance(gameObject.transform.position, player.transform.position);
            playAudio = dist < 10;
        }
        // Only the alpha of _TintColor changes, so the tint's color is kept.
        Color c = material.GetColor("_TintColor");
        c.a = intensity;
        material.SetColor("_TintColor", c);
        if (intensity < maxIntensity) { //phasing through
            gameObject.layer = LayerMask.NameToLayer("HoloPhase");
            GetComponent<NavMeshObstacle>().enabled = false;
            if (playAudio) AudioSource.PlayClipAtPoint(deactivateSound, gameObject.transform.position);

        }
        else { //solid
            gameObject.layer = LayerMask.NameToLayer("HoloWall");
            GetComponent<NavMeshObstacle>().enabled = true;
            if (playAudio) AudioSource.PlayClipAtPoint(activateSound, gameObject.transform.position);
        }
    }
}
