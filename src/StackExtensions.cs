/*
 * Returns a new stack with the bottom-most occurrence of an item removed, keeping the order of the
 * rest, and throws when the item is absent.
 */
using System;
using System.Collections.Generic;

public static class StackExtensions
{
    public static Stack<T> Without<T>(this Stack<T> stack, T toRemove) {
        if(!stack.Contains(toRemove)) {
            throw new InvalidOperationException("The item does not exist in the stack");
        }

        var newStackList = new List<T>(stack.ToArray());
        // ToArray lists the top first and the constructor pushes in list order, so reversing keeps
        // the original top on top.
        newStackList.Reverse();
        newStackList.Remove(toRemove);
        return new Stack<T>(newStackList);
    }
}
