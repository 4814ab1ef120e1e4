// ExampleMedia's client script, unpacked by MediaManager into the site's root.
function ExampleMedia_Object(str_clientID) {
	return document.getElementById(str_clientID + "_object");
}
