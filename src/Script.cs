/// <summary>
/// Two plain holders: MyScript keeps a name and path, and MyEnum keeps a name and its element
/// array.
/// </summary>
public class MyScript {
	public string name;
	public string path;
	
	public MyScript(string name, string path) {
		this.name = name;
		this.path = path;
	}
}

public class MyEnum {
	public string name;
	public string[] elements;
	
	public MyEnum(string name, string[] elements) {
		this.name = name;
		this.elements = elements;
	}
}
