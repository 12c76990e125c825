/*
 * Turns an operator string into an integer comparison for the criteria classes that derive from
 * it.
 */
using UnityEngine;

public class OperatorCriteria {
	
	public bool StringOperate(string op, int a, int b) {
		if (op == "!=") {
			return a != b;
		}else if(op == "<=") {
			return a <= b;
		}else if(op == ">=") {
			return a >= b;
		}else if(op == "<") {
			return a < b;
		}else if(op == ">") {
			return a > b;
		}
		// Any other string, including "=", "==", null or a typo, compares for equality.
		return a == b;
	}
}
