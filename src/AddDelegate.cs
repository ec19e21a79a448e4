/*
 * Callback type taking a sign button and a flag marking it new.
 */
using Wired_In.model;

namespace Wired_In { 
    public delegate void AddDelegate(SignButton signButton, bool isNew);
}
