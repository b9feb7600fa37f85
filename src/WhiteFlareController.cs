/// <summary>
/// The white flare around the immortal knight: it flashes as the power-up indication does.
/// </summary>
public class WhiteFlareController : FlashingScript {
}
