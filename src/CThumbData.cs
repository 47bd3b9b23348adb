/*
 * Data holders for a titled thumbnail whose child entries each carry a title and description,
 * keyed by string.
 */
using System.Collections.Generic;

public class CChildValue {
    public string title;
    public string desc;

}

public class CThumbData {
    public string title;

    public Dictionary<string, CChildValue> childs;

}
