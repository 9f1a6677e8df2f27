// The store a build is made for: the billing stores lie between Desktop and Web
public enum AppStore {
	/// <summary>
	/// Order matters: only the values strictly between Desktop and Web count as billing stores.
	/// </summary>
	Desktop,
	AppleAppStore,
	MacAppStore,
	GooglePlayStore,
	AmazonAppstore,
	SamsungAppstore,
	/// <summary>
	/// Values from Web on are not billing stores; add new billing stores above Web.
	/// </summary>
	Web,
	TresDm
}
