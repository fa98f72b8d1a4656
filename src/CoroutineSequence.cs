/*
 * Keeps a list of IEnumerator instances, open to the rest of the assembly, and defines no
 * behaviour.
 */
using System.Collections;
using System.Collections.Generic;

public class CoroutineSequence
{
    internal List<IEnumerator> ienumerators = new List<IEnumerator>();
}
