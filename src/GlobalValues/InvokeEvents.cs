	/*
	 * Holds one static Shake reference that any code can read or assign.
	 */
	namespace GlobalValues {
		public class InvokeEvents{
			public static Shake CameraShake;
		}
	}
