// Stand-in for Stan's Assets' GADBannerSize: the banner sizes the game asks for.
public enum GADBannerSize {
	BANNER,
}
