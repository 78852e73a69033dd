/*
 * Plays a group of UI animations at once and gives the completion callback only to the one with
 * the longest full duration, so it fires once the whole group has finished.
 */
using System.Collections.Generic;

public class  UIAnimationPlayer 
{
   List<UIAnimation> animations = new List<UIAnimation>();

   public UIAnimationPlayer()
   {

   }

   public void InitAnimations(List<UIAnimation> anims)
   {
      animations = anims;
   }

   public void PlayUIAnimation(System.Action action , int mode)
   {
      var maxIndex = GetMaxTimeAnimationIndex();
      for(int i= 0 ; i< animations.Count ; i++)
      {
            if(i != maxIndex)
               animations[i].Play(null , mode , false);
      }

      // Needs at least one animation, because index 0 is used even on an empty list.
      animations[maxIndex].Play(action , mode , false);
     
   }
   

   public int GetCount()
   {
       return animations.Count;
   }

   int GetMaxTimeAnimationIndex()
   {
      int index = 0;
      for(int i= 1 ; i< animations.Count ; i++)
      {
         // The strict comparison keeps the earliest index on ties.
         if(GetFullTimeLength(i) > GetFullTimeLength(index))
         {
            index = i;
         }
      }

      return index;
   }

   float GetFullTimeLength(int index)
   {
       float time = 0.0f;
       if(animations[index].playMode == UIAnimation.PlayMode.PingPong)
       {
          // PingPong runs forward and back, so a time of 1.5 counts as 3.
          time = animations[index].time * 2;
       }
       else
       {
          time = animations[index].time;
       }

       return time;
   }
}
