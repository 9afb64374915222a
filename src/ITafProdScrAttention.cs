namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime
{
	/// <summary>
	/// Interface specifying the AttensionHwnd COM interface
	/// </summary>
	public interface ITafProdScrAttention
	{
        /// <summary>
        /// Each member returns only a success flag, and none of them takes any arguments. A caller
        /// therefore cannot say which window or application the attention request is about, so the
        /// target comes entirely from the implementation's own state. They come as two Activate and
        /// Deactivate pairs, one for the production screen and one for blinking, and the interface
        /// itself imposes no order between the pairs. A false result gives no reason, so callers
        /// can only tell that the request was refused, not why.
        /// </summary>
        bool ActivateProdScr();
        bool DeactivateProdScr();
        bool ActivateBlink();
        bool DeactivateBlink();
	}
}
