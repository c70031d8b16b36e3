// Stands in for the DarkTonic.MasterAudio namespace; the game plays its sounds through AudioSource, not through it.
namespace DarkTonic.MasterAudio {
	public static class MasterAudio {
	}
}
