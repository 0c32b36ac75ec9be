/// <summary>
/// Number keeps a literal's text, line and index, with a type only when one is supplied, as
/// isTypeKnown shows. Variable keeps a name, type and array flag, and optionally an inference flag
/// and a start and end line.
/// </summary>
public class Number {
    public string value;
    public string type;
    public bool isTypeKnown;
    public int line;
    public int index;
    
    public Number(string value, int line, int index, string type) {
        this.value = value;
        this.line = line;
        this.index = index;
        this.isTypeKnown = true;
        this.type = type;
    }
    
    /// <summary>
    /// Here type stays null and isTypeKnown is false.
    /// </summary>
    public Number(string value, int line, int index) {
        this.value = value;
        this.line = line;
        this.index = index;
        this.isTypeKnown = false;
    }
}

public class Variable {
	public string name;
	public string type;
    public bool isArray;
    
    public bool tryInferType;
    public int startLine;
    public int endLine;

	/// <summary>
	/// startLine and endLine keep their default of 0, and tryInferType is false.
	/// </summary>
	public Variable(string name, string type, bool isArray) {
		this.name = name;
		this.type = type;
        this.isArray = isArray;

        this.tryInferType = false;
	}

    public Variable(string name, string type, bool isArray, bool tryInferType, int startLine, int endLine) {
        this.name = name;
        this.type = type;
        this.isArray = isArray;

        this.tryInferType = tryInferType;
        this.startLine = startLine;
        this.endLine = endLine;
    }
}
