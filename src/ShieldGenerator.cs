/*
 * Shows a pulsing shield beam while the planet's shield is active, and opens ShieldsWindow through
 * GameWindow when clicked. Update, which is skipped while logged out, shows or hides beamContainer
 * to match the shield state.
 */
using UnityEngine;

public class ShieldGenerator : MonoBehaviour
{
    public InputElement input;
    public GameObject beamContainer;
    public GeekSprite beam;

    public Color[] defaults;

    void OnEnable()
    {
        input.inputAction += HandleInputAction;
    }

    void Start()
    {
        // Keeps the beam's first four configured colors; the sprite config needs at least four,
        // and Update rebuilds the array from these copies.
        defaults = new Color[] { beam.config.colors[0], beam.config.colors[1], beam.config.colors[2], beam.config.colors[3] };
    }

    void OnDisable()
    {
        input.inputAction -= HandleInputAction;
    }

    void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP || !input.IsConsideredClick()) return;

        WindowManager.defaultManager.getWindowOfType<GameWindow>().SwapView<ShieldsWindow>("ShieldsWindow", delegate(ShieldsWindow newWindow)
        {

        });
    }

    void Update()
    {
        if (SpaceClient.isLoggedIn == false)
        {
            return;
        }

        Planet.ShieldState state = SpaceClient.planet.HasShield();

        if (state == Planet.ShieldState.Active && beamContainer.activeInHierarchy == false)
        {
            beamContainer.SetActive(true);
        }
        else if(state != Planet.ShieldState.Active && beamContainer.activeInHierarchy == true)
        {
            beamContainer.SetActive(false);
        }

        if (beamContainer.activeInHierarchy == true)
        {
            // Only the first color's alpha changes, following |sin(time)|, so it fades from 0 to 1
            // and back about every 3.14 seconds.
            beam.config.colors = new Color[] { new Color(defaults[0].r, defaults[0].g, defaults[0].b, Mathf.Abs(Mathf.Sin(Time.time))), defaults[1], defaults[2], defaults[3] };
            beam.UpdateColors();
        }
    }
}
