/*
 * Lists five content kinds, valued from zero in declaration order.
 */
using UnityEngine;

public enum ContentType
{
    View,
    Image,
    Movie,
    MCQuiz,
    SelectQuiz,
}
