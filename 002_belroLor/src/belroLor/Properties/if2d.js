// if2d: the player's script, run before the game's own script (SMain.init).
// The player calls start() once, draw() every frame and, when mods are loaded, init() first; ui's updateGame()
// runs update() on the logic thread every 17 ms. The game's script defines what it needs; the rest does nothing.
function init() { }
function start() { }
function draw() { }
function update() { }
