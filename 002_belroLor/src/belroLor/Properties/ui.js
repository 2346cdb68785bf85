// ui: run after the game's own script (SMain.init): the call of the player's logic thread.
function updateGame() { update(); }
