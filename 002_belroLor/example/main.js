// Example game: the player runs this between its if2d and ui scripts (see README.md).
var ball, t = 0;

function start() {
    var bg = if2dJSprite.creatISpriteSize(960, 540, 24, 32, 64, 255);
    if2dJSprite.drawRect(bg, 0, 440, 960, 100, 40, 120, 60, 255);

    if2dIVal.FontSize = 40;
    var title = if2dJSprite.creatISpriteSize(720, 160, 0, 0, 0, 0);
    if2dJSprite.drawText(title, "Hello from belroLor!\\n\\c[255,200,0]JavaScript draws this.", 2, 0, 0, 0, 0, 0, 255, false, 720);
    if2dJSprite.setX(title, 120);
    if2dJSprite.setY(title, 60);
    if2dJSprite.setZ(title, 2);

    ball = if2dJSprite.creatISpriteSize(80, 80, 220, 60, 60, 255);
    if2dJSprite.drawRect(ball, 20, 20, 40, 40, 255, 255, 255, 255);
    if2dJSprite.setY(ball, 340);
    if2dJSprite.setZ(ball, 1);

    // a round viewport shows only the circle of a square drawn into it
    var view = if2dJViewport.creatView(780, 240, 120, 120, -1);
    if2dJViewport.setType(view, 1);
    if2dJViewport.setZ(view, 3);
    var square = if2dJSprite.creatISpriteBitmap(if2dJBmp.CBitmap(200, 200), view);
    if2dJSprite.drawRect(square, 0, 0, 200, 200, 250, 100, 250, 255);
}

function update() {
    t++;
    if2dJSprite.setX(ball, 440 + Math.sin(t / 40) * 300);
}
