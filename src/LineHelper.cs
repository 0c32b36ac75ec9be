/*
 * Turns an array of lines into a list, trimming spaces and tabs from each line and dropping any
 * that end up empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineHelper {
	
	public static List<string> GetListWithoutEmpties(string[] array) {
		List<string> list = new List<string>();
		
		foreach (string line in array) {
			string newLine = line.Trim(' ', '\t');
			
			if (newLine != string.Empty) {
				list.Add(newLine);
			}
		}
		
		return list;
	}
}
